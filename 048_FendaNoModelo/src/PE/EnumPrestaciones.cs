/*
 * Four benefit kinds, 1 to 4; zero matches none.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumPrestaciones
    {
        PrestacionPension = 1,

        PrestacionAuxilio = 2,

        PrestacionCesantia = 3,

        PrestacionOT = 4
    }
}
