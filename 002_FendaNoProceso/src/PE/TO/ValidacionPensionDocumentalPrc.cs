/*
 * Loads the filtered list of pensions for document validation. CargarFiltro first runs a
 * permission check through a new PrestacionPrc, then writes the list built by PrestacionPensionPrc
 * back onto the caller's filter.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.PE.TO;
namespace FendaNo.Proceso.PE.TO;


public class ValidacionPensionDocumentalPrc : BasePrc
{


    private readonly PrestacionDocumentoBD_TO _procesoDocumentoBD;
    private readonly PrestacionPensionPrc _prestacionPensionPrc;

    public ValidacionPensionDocumentalPrc(Motor MotorBD) : base(MotorBD)
    {
        _procesoDocumentoBD = new PrestacionDocumentoBD_TO(Motor);
        _prestacionPensionPrc = new PrestacionPensionPrc(MotorBD);
    }

    public void CargarFiltro(FiltroPensionViewModel_TO filtro)
    {
        PrestacionPrc prestacionPrc = new PrestacionPrc(Motor);
        // This runs before the list is loaded, so the filter is filled only after the check
        // returns without throwing.
        prestacionPrc.ValidarPermiso(Motor, "ValidarDocumentosPension", "S");

        // The filter object is both input and output: its FiltroLista is replaced by the built
        // list.
        filtro.FiltroLista = _prestacionPensionPrc.CargarFiltroValidacionDocumental(filtro);
    }





}
