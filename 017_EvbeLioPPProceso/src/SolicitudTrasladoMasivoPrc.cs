/*
 * Manages requests in a mass transfer, each tying a transfer code to a NumVinculacion with
 * validity, rating, form data, notes and a criterion value. Insertar and Actualizar first pass
 * ValidarTiempoPermanecia, which requires contract level 1 and at least three full years from the
 * start date in the current dependency to the transfer's application date. Borrar skips that
 * check. All data access goes through one SolicitudTrasladoMasivoBD, created in the constructor
 * and released on disposal.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using System;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Clase que implementa los procesos de SolicitudTrasladoMasivo
    /// </summary>
    public class SolicitudTrasladoMasivoPrc : BasePrc
    {
        /// <summary>
        /// Backing field para bdSolicitudTrasladoMasivo
        /// </summary>
        private SolicitudTrasladoMasivoBD bdSolicitudTrasladoMasivo;

        /// <summary>
        /// Constructor que inicializa la conexión
        /// </summary>
        /// <param name="MotorBD">Motor de la Base de Datos</param>
        public SolicitudTrasladoMasivoPrc(Motor MotorBD) : base(MotorBD)
        {
            bdSolicitudTrasladoMasivo = new SolicitudTrasladoMasivoBD(MotorBD);
        }

        /// <summary>
        /// Libera todos los recursos manejados utilizados por esta clase
        /// </summary>
        /// <param name="disposing">Indica si los recursos manejados deberan ser liberados</param>
        protected override void Dispose(bool disposing)
        {
            // Managed disposal releases the data-access object, and it is nulled on either path
            // before base cleanup.
            if (disposing)
            {
                bdSolicitudTrasladoMasivo.Dispose();
            }
            bdSolicitudTrasladoMasivo = null;
            base.Dispose(disposing);
        }

        public void Insertar(decimal CodTrasladoMasivo, decimal NumVinculacion, decimal VinculacionDet, object EsValida, object Calificacion, object DatosFormulario, object Obs, object ValorCriterio)
        {
            // Validation runs before the insert, so an ineligible link never reaches the data
            // layer.
            ValidarTiempoPermanecia(NumVinculacion, CodTrasladoMasivo);
            bdSolicitudTrasladoMasivo.Insertar(CodTrasladoMasivo, NumVinculacion, VinculacionDet, EsValida, Calificacion, DatosFormulario, Obs, ValorCriterio);
        }

        public void Actualizar(decimal CodTrasladoMasivo, decimal NumVinculacion, decimal VinculacionDet, object EsValida, object Calificacion, object Obs, object ValorCriterio)
        {
            ValidarTiempoPermanecia(NumVinculacion, CodTrasladoMasivo);
            bdSolicitudTrasladoMasivo.Actualizar(CodTrasladoMasivo, NumVinculacion, VinculacionDet, EsValida, Calificacion, Obs, ValorCriterio);
        }

        public void Borrar(decimal CodTrasladoMasivo, decimal NumVinculacion)
        {
            // Deletion is keyed only by transfer and link and runs no validation.
            bdSolicitudTrasladoMasivo.Borrar(CodTrasladoMasivo, NumVinculacion);
        }

        public void ValidarTiempoPermanecia(decimal NumVinculacion, decimal CodTrasladoMasivo)
        {
            int años = 0;
            int meses = 0;
            int dias = 0;

            // Contract level 1 must be present for the link; otherwise the request is rejected
            // before any dates are read.
            if(!bdSolicitudTrasladoMasivo.PoseeNivelContratacion(NumVinculacion, 1)) throw new ApplicationException("La vinculacion no posee registro Activo o no  tiene Nombramiento en Prodiedad");
            DateTime fechainicio = bdSolicitudTrasladoMasivo.FechaInicialDependencia(NumVinculacion);
            DateTime fechaFin = bdSolicitudTrasladoMasivo.FechaAplicacion(CodTrasladoMasivo);

            // DiferenciaAMD fills years, months and days by reference, and only whole years are
            // tested. E.g. 2 years, 11 months and 29 days leaves años = 2 and throws, while 3
            // years and 0 months passes.
            Fecha.DiferenciaAMD(fechainicio, fechaFin, ref años, ref meses, ref dias);
            if (años < 3) throw new ApplicationException("No se puede insertar solicitud, esta Vinculacion no tiene 3 años minimo en la entidad Actual.");
        }
    }
}
