/*
 * Payment categories, numbered from 1: Pensionados 1, Embargos 2, Cooperativas 3.
 */
namespace FendaNo.Modelo.FM;

public enum EnumCategoriaPago
{
    Pensionados = 1,
    Embargos,
    Cooperativas
}
