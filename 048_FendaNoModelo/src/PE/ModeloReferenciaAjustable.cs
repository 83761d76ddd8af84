/*
 * Empty base class with no members; ModeloDatosBasicos derives from it.
 */
namespace FendaNo.Modelo.PE
{
    public class ModeloReferenciaAjustable
    {       
    }
}
