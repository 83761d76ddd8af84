/*
 * Reads and writes data about an employee's work linkages, periodic novelties and monthly
 * payments. The constructor takes two shared contexts from the given Motor, while every public
 * method opens its own PEParticularContexto from the connection string passed in and disposes it
 * before returning. One query returns the latest active linkage, one insert adds a periodic
 * novelty with the next sequence number and a computed start date, and two payment reads reuse the
 * filtering and mapping helpers of PadreCotizanteBD against the MensualidadPago_MFM set of that
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.BD.FM;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public class VinculacionBD : BaseBD
    {

        private readonly PEContexto _contexto;
        private readonly AHContexto _AHContexto;

        public VinculacionBD(Motor motor)
            : base(motor)
        {
            _contexto = motor.PEContexto;
            _AHContexto = motor.AHContexto;


        }
        /// <summary>
        /// Joins each linkage of the employee with its detail rows, keeps only detail rows whose
        /// TIPOREG is 1 or 2 and that have a FECHAINI, and returns the row with the latest
        /// FECHAINI, or null when none match. Rows sharing the latest FECHAINI come back in no
        /// fixed order.
        /// </summary>
        public EmpleadoEntidadActiva SeleccionarUltimaVinculacionActiva(decimal codNovedad, string cadenaConexionParticular, decimal codEmpleado)
        {
            using (var _PEparticularContexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                var EmpleadoEntidadActiva = (from vinculacion in _PEparticularContexto.Vinculacion_MPP
                                             join vinculaciondet in _PEparticularContexto.VinculacionDet_MPP on vinculacion.NUMVINCULACION equals vinculaciondet.NUMVINCULACION
                                             where vinculacion.CODEMPLEADO == codEmpleado && new List<decimal> { 1, 2 }.Contains(vinculaciondet.TIPOREG) &&
                                             vinculaciondet.FECHAINI.HasValue
                                             select new EmpleadoEntidadActiva
                                             {
                                                 CODSITUACIONLABORAL = vinculaciondet.CODSITUACIONLABORAL,
                                                 FECHAINGRESOEMPRESA = vinculacion.FECHAINGRESOEMPRESA,
                                                 RETIROFECHA = vinculacion.RETIROFECHA,
                                                 NUMVINCULACION = vinculacion.NUMVINCULACION,
                                                 CODCONTINUIDADMOTIVO = vinculacion.CODCONTINUIDADMOTIVO,
                                                 CODEMPRESACONTINUIDAD = vinculacion.CODEMPRESACONTINUIDAD,
                                                 CONTINUIDADFECHA = vinculacion.CONTINUIDADFECHA,
                                                 CONTINUIDADEMPRESA = vinculacion.CONTINUIDADEMPRESA,
                                                 CODNIVELCONTRATACION = vinculaciondet.CODNIVELCONTRATACION,
                                                 POSESIONFECHA = vinculacion.POSESIONFECHA,
                                                 FECHAINI = vinculaciondet.FECHAINI.Value

                                             })
                    .OrderByDescending(x => x.FECHAINI).FirstOrDefault();
                return EmpleadoEntidadActiva;
            }
        }

        public void CrearNovedadPeriodicaMensualidadPago(NovPeriodica_MCL novedad, string cadenaConexionParticular)
        {
            using (var _PEparticularContexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                // The first day of the current month, in local time, is the base for the start
                // date chosen below.
                var periodo = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                var numsecuencia = _PEparticularContexto.NovPeriodica_MCL
                    .Where(x => x.NUMVINCULACION == novedad.NUMVINCULACION);

                // With no novelty yet for this linkage the value stays 1, so the first saved
                // novelty gets sequence 2; if the highest existing sequence is 4, the new one gets
                // 5.
                decimal maxsecuencia = 1;

                if (numsecuencia.Any())
                    maxsecuencia = numsecuencia.Max(x => x.SECUENCIANOVPERIODICA);

                // A novelty created on the 3rd of a month starts on the 1st of that month, while
                // one created on the 20th starts on the 1st of the next month.
                if (DateTime.Now.Day <= 5)
                    novedad.FECHAINI = periodo;
                else
                    novedad.FECHAINI = periodo.AddMonths(1);

                novedad.SECUENCIANOVPERIODICA = maxsecuencia + 1;

                _PEparticularContexto.NovPeriodica_MCL.Add(novedad);
                // The sequence is read and the row is saved in two separate steps of the same
                // context.
                _PEparticularContexto.SaveChanges();

            }
        }
            /// <summary>
        /// Monthly payments kept in the entity's own database (MENSUALIDADPAGO_TFM there), narrowed like the main
        /// list of PadreCotizanteBD.CargarFiltroPagoMensualPrincipal2.
        /// </summary>
        public List<PadreCotizanteFiltroPagoMensualItem> CargarFiltroPadreCotizantePagoMensualAlterno(PadreCotizanteFiltroPagoMensual filtro, string cadenaConexionParticular)
        {
            using (var _PEparticularContexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                // ToList runs the filtered query first, so ItemPagoMensual maps the loaded rows in
                // memory rather than as part of the database query.
                return PadreCotizanteBD.FiltrarPagoMensual(_PEparticularContexto.MensualidadPago_MFM, filtro).ToList()
                    .Select(x => PadreCotizanteBD.ItemPagoMensual(x, false)).ToList();
            }
        }

        /// <summary>
        /// The latest payment of the request for the parent's document in the entity's own database; null when none.
        /// </summary>
        public async Task<PadreCotizantePagoMensualDetalle> CargarPagoMensualDetalle(decimal codEntidad, decimal codNovedad, string numeroDocumento, string cadenaConexionParticular)
        {
            using (var _PEparticularContexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                // The await sits inside the using block, so the context stays open until the query
                // has finished; the row with the highest CONSECUTIVO is taken as the latest
                // payment.
                MensualidadPago_MFM pago = await _PEparticularContexto.MensualidadPago_MFM
                    .Where(x => x.CODENTIDAD == codEntidad && x.CODNOVEDAD == codNovedad && x.NUMERODOCUMENTOPADRECOT == numeroDocumento)
                    .OrderByDescending(x => x.CONSECUTIVO).FirstOrDefaultAsync();
                return pago == null ? null : PadreCotizanteBD.DetallePagoMensual(pago, false);
            }
        }
    }
}
