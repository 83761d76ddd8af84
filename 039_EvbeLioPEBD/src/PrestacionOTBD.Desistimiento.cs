/*
 * Writes benefit-record changes through the shared Entity Framework context `_contexto`. It copies
 * reference filing, act and resolution data onto the pension, auxiliary or severance row picked by
 * a type code, records a withdrawal, and adjusts private-fund days and the quota-share flag. Most
 * methods load one row, set fields and call SaveChanges straight away.
 * ProcesoActualizarDesistimiento and GuardarVencimientoTerminos chain several of those saving
 * methods inside one database transaction, so nothing is kept unless every step reaches Commit.
 * Process history in ProcesoPrestacionOT_MPE is read by highest CODPROCESOPRESTACION, which makes
 * that row the current step.
 */
using LinqKit;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Data;
using FendaNo.Modelo.PE;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {

        /// <summary>
        /// Chooses the target table from respuesta.Tipo ("PEN", "AUX" or "CES") and copies the
        /// reference data from respuesta onto the row whose CODPRESTACION matches. Each type gets a
        /// different set of columns. A row for that code must already exist, because the value from
        /// FirstOrDefault is written to directly.
        /// </summary>
        public void ActualizarRadicadosRefOT(EvbeLio.PE.Modelo.PrestacionOTData_M respuesta)
        {
            if (respuesta.Tipo == "PEN")
            {
                var prestacionPen = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == respuesta.CodPrestacion);

                // The pension branch writes the filing and payment reference columns and also the
                // status, effectiveness and prescription columns, which are the same fields
                // ActualizarRadicadosPensionRefOT sets.
                prestacionPen.CODPRESTACIONREF = respuesta.CodPrestacionRef;
                prestacionPen.NUMERORADICADOREF = respuesta.NumRadicado;
                prestacionPen.FECHARADICADOREF = respuesta.FechaRadicado;
                prestacionPen.NUMEROACTOREF = respuesta.NumActo;
                prestacionPen.FECHAACTOREF = respuesta.FechaActo;
                prestacionPen.FECHANOTIFICACIONREF = respuesta.FechaNotificacion;
                prestacionPen.FECHAPAGOREF = respuesta.FechaPago;
                prestacionPen.VALORPAGOREF = respuesta.ValorPago;
                prestacionPen.FECHASTATUS = respuesta.FechaStatus;
                prestacionPen.VALORMESADASTATUS = respuesta.ValorMesadaStatus;
                prestacionPen.FECHAEFECTIVIDAD = respuesta.FechaEfectividad;
                prestacionPen.VALORMESADA = respuesta.ValorMesadaEfectividad;
                prestacionPen.FECHARESOLUCIONREF = respuesta.FechaResolucion;
                prestacionPen.NUMRESOLUCIONREF = respuesta.NumResolucion;
                prestacionPen.NUMVINCULACIONREF = respuesta.NumVinculacionRef;
                prestacionPen.IDENTIFICADOREF = respuesta.Identificador;
                prestacionPen.FECHAPRESCRIPCIONOT = respuesta.FechaPrescripcion;
                prestacionPen.FECHASTATUSREF = respuesta.FechaStatusRef;
                prestacionPen.VALORMESADASTATUSREF = respuesta.ValorMesadaStatusRef;
                prestacionPen.FECHAEFECTIVIDADREF = respuesta.FechaEfectividadRef;
                prestacionPen.VALORMESADAREF = respuesta.ValorMesadaEfectividadRef;
                prestacionPen.FECHAPRESCRIPCIONREF = respuesta.FechaPrescripcionRef;
            }
            if (respuesta.Tipo == "AUX")
            {
                var prestacionAux = _contexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == respuesta.CodPrestacion);

                prestacionAux.CODPRESTACIONREF = respuesta.CodPrestacionRef;
                prestacionAux.NUMERORADICADOREF = respuesta.NumRadicado;
                prestacionAux.FECHARADICADOREF = respuesta.FechaRadicado;
                prestacionAux.NUMEROACTOREF = respuesta.NumActo;
                prestacionAux.FECHAACTOREF = respuesta.FechaActo;
                prestacionAux.FECHANOTIFICACIONREF = respuesta.FechaNotificacion;
                prestacionAux.FECHAPAGOREF = respuesta.FechaPago;
                prestacionAux.VALORPAGOREF = respuesta.ValorPago;
            }
            if (respuesta.Tipo == "CES")
            {
                var prestacionCes = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == respuesta.CodPrestacion);

                prestacionCes.CODPRESTACIONREF = respuesta.CodPrestacionRef;
                prestacionCes.NUMERORADICADOREF = respuesta.NumRadicado;
                prestacionCes.FECHARADICADOREF = respuesta.FechaRadicado;
                prestacionCes.NUMEROACTOREF = respuesta.NumActo;
                prestacionCes.FECHAACTOREF = respuesta.FechaActo;
                prestacionCes.FECHANOTIFICACIONREF = respuesta.FechaNotificacion;
                prestacionCes.FECHAPAGOREF = respuesta.FechaPago;
                prestacionCes.VALORPAGOREF = respuesta.ValorPago;
                // Severance keeps the same start and end dates in both its current columns and its
                // REF columns.
                prestacionCes.FECHAINICIAL = respuesta.FechaInicial;
                prestacionCes.FECHAFINAL = respuesta.FechaFinal;
                prestacionCes.FECHAINICIALREF = respuesta.FechaInicial;
                prestacionCes.FECHAFINALREF = respuesta.FechaFinal;
            }

            // A single save covers whichever branch ran. A Tipo outside the three codes leaves
            // nothing changed to save.
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Touches only the pension status, effectiveness, resolution and prescription fields and
        /// leaves the filing and payment reference columns as they are. Non-PEN types change
        /// nothing.
        /// </summary>
        public void ActualizarRadicadosPensionRefOT(EvbeLio.PE.Modelo.PrestacionOTData_M respuesta)
        {
            if (respuesta.Tipo == "PEN")
            {
                var prestacionPen = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == respuesta.CodPrestacion);
             
                prestacionPen.FECHASTATUS = respuesta.FechaStatus;
                prestacionPen.VALORMESADASTATUS = respuesta.ValorMesadaStatus;
                prestacionPen.FECHAEFECTIVIDAD = respuesta.FechaEfectividad;
                prestacionPen.VALORMESADA = respuesta.ValorMesadaEfectividad;
                prestacionPen.FECHARESOLUCIONREF = respuesta.FechaResolucion;
                prestacionPen.NUMRESOLUCIONREF = respuesta.NumResolucion;
                prestacionPen.NUMVINCULACIONREF = respuesta.NumVinculacionRef;
                prestacionPen.IDENTIFICADOREF = respuesta.Identificador;
                prestacionPen.FECHAPRESCRIPCIONOT = respuesta.FechaPrescripcion;
                prestacionPen.FECHASTATUSREF = respuesta.FechaStatusRef;
                prestacionPen.VALORMESADASTATUSREF = respuesta.ValorMesadaStatusRef;
                prestacionPen.FECHAEFECTIVIDADREF = respuesta.FechaEfectividadRef;
                prestacionPen.VALORMESADAREF = respuesta.ValorMesadaEfectividadRef;
                prestacionPen.FECHAPRESCRIPCIONREF = respuesta.FechaPrescripcionRef;
            }          

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Each step below calls SaveChanges inside this transaction, and the changes are kept only
        /// once Commit runs. If any step throws, disposing the uncommitted transaction rolls them
        /// all back. The order matters: the latest existing process row is closed with step state 5
        /// before the withdrawal row is inserted. Otherwise SeleccionarProcesosPrestacion would
        /// return the new row first.
        /// </summary>
        public void ProcesoActualizarDesistimiento(decimal codPrestacion, decimal codTipoPrestacion, decimal codMotivoDesistimiento, String obsDesistimiento, String usuarioDesiste = "")
        {
            using (DbContextTransaction operacion = _contexto.Database.BeginTransaction())
            {
                ActualizarDesistimiento(codPrestacion, codTipoPrestacion, codMotivoDesistimiento, obsDesistimiento);
                // Takes the newest process row, which must exist because its
                // CODPROCESOPROCESTACION is read without a check.
                var proceso = SeleccionarProcesosPrestacion(codPrestacion).FirstOrDefault();
                ActualizarProcesoPrestacion(proceso.CODPROCESOPRESTACION, 5, usuarioDesiste);
                InsertarProcesoPrestacionDesistido(codPrestacion, usuarioDesiste);
                ActualizarPrestacionDesiste(codPrestacion, usuarioDesiste);

                operacion.Commit();
            }
        }

        /// <summary>
        /// Resolves the type code from the benefit type, then records the reason and remarks on the
        /// matching row. It also sets CODESTADOPRESTACION to 99, the same value
        /// InsertarProcesoPrestacionDesistido writes into the history row, and stamps FECHAESTADO
        /// with local time.
        /// </summary>
        public void ActualizarDesistimiento(decimal codPrestacion, decimal codTipoPrestacion, decimal codMotivoDesistimiento, String obsDesistimiento)
        {
            String tipo = TipoPresXCodTipoPrestacion(codTipoPrestacion);
            if (tipo == "PEN")
            {
                var prestacion = SeleccionarPrestacionPen(codPrestacion);
                prestacion.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
                prestacion.OBSDESISTIMIENTO = obsDesistimiento;

                prestacion.CODESTADOPRESTACION = 99;
                prestacion.FECHAESTADO = DateTime.Now;

            }
            if (tipo == "AUX")
            {
                var prestacion = SeleccionarPrestacionAux(codPrestacion);
                prestacion.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
                prestacion.OBSDESISTIMIENTO = obsDesistimiento;

                prestacion.CODESTADOPRESTACION = 99;
                prestacion.FECHAESTADO = DateTime.Now;
            }
            if (tipo == "CES")
            {
                var prestacion = SeleccionarPrestacionCes(codPrestacion);
                prestacion.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
                prestacion.OBSDESISTIMIENTO = obsDesistimiento;

                prestacion.CODESTADOPRESTACION = 99;
                prestacion.FECHAESTADO = DateTime.Now;
            }


            _contexto.SaveChanges();
        }

        public List<ProcesoPrestacionOT_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            // Sorted descending, so element 0 is the latest step. That is how
            // ProcesoActualizarDesistimiento finds the row to close.
            return _contexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.CODPROCESOPRESTACION).ToList();
        }

        /// <summary>
        /// Appends a history row with step 99, step state 5 and benefit state 99. Its key comes
        /// from ObtenerConsecutivoProcesoPrestacion rather than being supplied by the caller.
        /// </summary>
        private void InsertarProcesoPrestacionDesistido(decimal codPrestacion, String usuarioActualiza = "")
        {
            var proceso = new ProcesoPrestacionOT_MPE()
            {
                CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion(),
                CODPRESTACION = codPrestacion,
                CODPROCESOPASO = 99,
                CODESTADOPASO = 5,
                CODESTADOPRESTACION = 99,
                FECHA = DateTime.Now,
                USUARIO = string.IsNullOrWhiteSpace(usuarioActualiza) ? Motor.Certificado.Usuario : usuarioActualiza
            };

            _contexto.ProcesoPrestacionOT_MPE.Add(proceso);
            _contexto.SaveChanges();
        }

        public void ActualizarPrestacionDesiste(decimal codPrestacion, String usuarioDesiste = "")
        {
            var pres = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            // Same user fallback as the history row, so the benefit record and its process entry
            // name the same person.
            pres.USUARIODESISTE = string.IsNullOrWhiteSpace(usuarioDesiste) ? Motor.Certificado.Usuario : usuarioDesiste;
            pres.FECHADESISTE = DateTime.Now;
            _contexto.SaveChanges();
        }

        public PresOTFondoPrivado_MPE SeleccionarPensionFondoPrivado(decimal codPensionFondoPrivado)
        {
            return _contexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
        }

        /// <summary>
        /// Stores DIAS minus the given count, not the count itself. For example, DIAS 30 with
        /// diasDivididos 12 saves 18. If the fund row is missing, nothing happens.
        /// </summary>
        public void ActualizarPensionFondoDiasDivididos(decimal codPensionFondoPrivado, int diasDivididos)
        {
            var pen = _contexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            if (pen != null)
            {
                pen.DIASDIVIDIDOS = (pen.DIAS - diasDivididos);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Sets the flag as passed, with no validation of its value. If there is no pension row for
        /// the code, the call does nothing.
        /// </summary>
        public void ActualizarPrestacionPensionCuotaParte(decimal codPrestacion, String esCuotaParte)
        {
            var pen = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (pen != null)
            {
                pen.ESCUOTAPARTE = esCuotaParte;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Handles only the first non-null benefit, checking pension, then auxiliary, then
        /// severance, and ignores the others. Inside one transaction it updates that benefit's
        /// state, closes its latest process step with codEstadoPaso, and appends a new step.
        /// </summary>
        public void GuardarVencimientoTerminos(PrestacionOTPen_MPE prestacionPen, PrestacionOTAux_MPE   prestacionAux, PrestacionOTCes_MPE prestacionCes, decimal codEstadoPaso, decimal codProcesoPaso)
        {
            decimal codPrestacion = 0;
            Decimal codEstPrestacion = 0;
            using (DbContextTransaction operacion = _contexto.Database.BeginTransaction())
            {
                if (prestacionPen != null)
                {
                    // CODPRESTACION and CODESTADOPRESTACION are read after the state update call,
                    // so the history row carries whatever state that call leaves on the entity.
                    ActualizarEstadoPen(prestacionPen, false, false, null, null);
                    codPrestacion = prestacionPen.CODPRESTACION;
                    codEstPrestacion = prestacionPen.CODESTADOPRESTACION;
                }
                else if (prestacionAux != null)
                {
                    ActualizarEstadoAux(prestacionAux, false, false, null, null);
                    codPrestacion = prestacionAux.CODPRESTACION;
                    codEstPrestacion = prestacionAux.CODESTADOPRESTACION;
                }
                else if (prestacionCes != null)
                {
                    ActualizarEstadoCes(prestacionCes, false, false, null, null);
                    codPrestacion = prestacionCes.CODPRESTACION;
                    codEstPrestacion = prestacionCes.CODESTADOPRESTACION;
                }

                // The current step is the one with the highest code for this benefit. It is closed
                // with the given step state, and an empty user is passed through.
                var codProces = _contexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).Max(x => x.CODPROCESOPRESTACION);
                ActualizarProcesoPrestacion(codProces, codEstadoPaso, "");

                // The row is built without a key, date or user, unlike
                // InsertarProcesoPrestacionDesistido, and is handed to InsertarProcesoPrestacion
                // to store.
                var proceso = new ProcesoPrestacionOT_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    CODPROCESOPASO = codProcesoPaso,
                    CODESTADOPASO = codEstadoPaso,
                    CODESTADOPRESTACION = codEstPrestacion,
                };
                InsertarProcesoPrestacion(proceso, null);

                // The state update, step closure and insert all become permanent together here.
                operacion.Commit();
            }
        }

    }

}
