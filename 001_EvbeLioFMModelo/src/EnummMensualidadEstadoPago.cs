/*
 * Monthly payment states coded 1 to 5; a default 0 matches no name.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnummMensualidadEstadoPago
    {
        Reportado = 1, Devuelto = 2, Aprobado =3, NoReportado=4 , Suspendido = 5
    }
}
