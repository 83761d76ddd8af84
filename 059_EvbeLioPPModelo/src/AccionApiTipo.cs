/*
 * Names seven API actions with explicit codes 0 to 6, so each action keeps a fixed number.
 */
namespace EvbeLio.PP.Modelo
{
    public enum AccionApiTipo
    {
        CargarPrestacionPension = 0,
        CargarPensionActoLista = 1,
        ObtenerModeloFallo = 2,
        CargarPensionDocumentoListas = 3,
        ReversarNomina = 4,
        CargarObservacionReversarLista = 5,
        CargarDocReversarNomina = 6
    }
}
