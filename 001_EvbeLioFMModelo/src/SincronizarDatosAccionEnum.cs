/*
 * Actions numbered from 0, so the default value is CargarEmbargoNovedadLista.
 */
namespace EvbeLio.FM.Modelo
{
    public enum SincronizarDatosAccionEnum
    {
        CargarEmbargoNovedadLista = 0,
        ActualizarSincronizarDatos = 1 ,
        CargarTerceroLista = 2,
        CargarFactorLista = 3
    }
}
