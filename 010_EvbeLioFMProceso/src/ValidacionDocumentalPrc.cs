using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Loads the filter options for document validation of benefit claims.
    /// </summary>
    public class ValidacionDocumentalPrc : BasePrc
    {
        #region "Constructores"

        private PrestacionDocumentoBD _procesoDocumentoBD;

        public ValidacionDocumentalPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoDocumentoBD = new PrestacionDocumentoBD(Motor);
        }

        /// <summary>
        /// Realiza los procesamientos necesarios para liberar los recursos utilizados por los objetos *BaseBD
        /// </summary>
        /// <param name="disposing">Indica si se puede acceder y liberar objetos administrados distintos de <see cref="PrestacionDocumentoBD"/>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoDocumentoBD.Dispose();
            }

            _procesoDocumentoBD = null;
            base.Dispose(disposing);
        }
        #endregion

        public void CargarFiltro(FiltroViewModel filtro)
        {
            // The permission is checked before the helper is created, so nothing is loaded without
            // it.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "ValidarDocumentos", "S");
            // The helper is disposed once the filter list is loaded.
            using (var odataPrc = new PrestacionEconomicaPrc(Motor))
            {
                filtro.FiltroLista = odataPrc.CargarFiltroValidacionDocumental(filtro);
            }
        }
    }
}
