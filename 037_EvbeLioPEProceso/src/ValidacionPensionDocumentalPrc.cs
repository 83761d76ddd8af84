using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using Newtonsoft.Json;
using System.Data.Odbc;
using System.Diagnostics.Eventing.Reader;
using FendaNo.Modelo.PE;
using System.Collections.Generic;
using FiltroPensionItem = FendaNo.Modelo.PE.FiltroPensionItem;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Checks the permission and fills the filter list used to validate pension documents.
    /// </summary>
    public class ValidacionPensionDocumentalPrc : BasePrc
    {
        private PrestacionDocumentoBD _procesoDocumentoBD;

        public ValidacionPensionDocumentalPrc(Motor MotorBD) : base(MotorBD)
        {
            this._procesoDocumentoBD = new PrestacionDocumentoBD(this.Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoDocumentoBD.Dispose();
            }
            _procesoDocumentoBD = null;
            base.Dispose(disposing);
        }

        public void CargarFiltro(FiltroPensionViewModel filtro)
        {
            // The permission check runs before any filter data is loaded.
            PrestacionPrc.ValidarPermiso(this.Motor, "ValidarDocumentosPension", "S");

            

            using (PrestacionPensionPrc procesoPD = new PrestacionPensionPrc(this.Motor))
            {
                // Overwrites FiltroLista on the same object that is passed in as the load's input.
                // The pension data layer gives the PE items; the FendaNo view model holds its own
                // FiltroPensionItem with the same-named members, copied over by name.
                filtro.FiltroLista  = JsonConvert.DeserializeObject<List<FiltroPensionItem>>(JsonConvert.SerializeObject(procesoPD.CargarFiltroValidacionDocumental(filtro)));
            }
        }
    }
}
