/*
 * Reads and writes Prestacion records and their related rows through the PEContexto taken from the
 * Motor. CrearPrestacionOT drives the insert path: InsertarPrestacion assigns a new CODPRESTACION
 * and saves it, then that code is copied into the info row, into each non-null Ces, Pen or Aux row
 * and into the process-step row, each saved in turn inside one transaction on that same context.
 * New codes come from max plus one, or, when configuration enables it, from a gap search handed to
 * PrestacionBD_TO. ActualizarDesistimiento resolves the parent TIPOPRE of a type and updates the
 * matching Pen, Aux or Ces row.
 */
namespace FendaNo.BD.PE.TO
{
    using FendaNo.BD.Contexto;
    using FendaNo.BD.Contexto.TO;
    using FendaNo.Modelo.PE;
    using FendaNo.Comun;
    using FendaNo.Modelo.FM;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Storage;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public partial class PrestacionOTBD_TO : BaseBD
    {

        private readonly PEPrestacionContexto_TO _contexto;
        private readonly IDbConnection _dbConnection;
        /// <summary>
        /// Read here only to look up the tercero whose NIT is stamped on each new Prestacion.
        /// </summary>
        private readonly FMContexto _FMContexto;
        /// <summary>
        /// Every query, insert and update in this class goes through this context, and
        /// CrearPrestacionOT opens its transaction on it.
        /// </summary>
        private readonly FendaNo.BD.Contexto.PEContexto _peContexto;
        public IDbContextTransaction Transaction { get; set; }

        public PrestacionOTBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.PEPrestacionContexto_TO;
            _dbConnection = new Oracle.ManagedDataAccess.Client.OracleConnection(motor.CadenaConexionBDContextoPrestacionesEconomicasTO);
            _FMContexto = motor.FMContexto;
            _peContexto = motor.PEContexto;
        }

        /// <summary>
        /// Returns every process step row, unfiltered.
        /// </summary>
        public List<ProcesoPasoOT_MPE> SeleccionarProcesoPasos()
        {
            var lista = _peContexto.ProcesoPasoOT_MPE.ToList();
            return lista;
        }



        public string TipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            // Two lookups: first the parent code of the given type, then the TIPOPRE of that
            // parent; the result is null when either row is missing.
            decimal? codTipoPrestacionPadre = _peContexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion)?.CODTIPOPRESTACIONPADRE;
            return _peContexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacionPadre)?.TIPOPRE;
        }

        public decimal CrearPrestacionOT(Prestacion_MPE prestacion, PrestacionInfo_MPE prestacioninfo, PrestacionOTCes_MPE prestacionCes
            , PrestacionOTPen_MPE prestacionPen, PrestacionOTAux_MPE prestacionAux, ProcesoPrestacionOT_MPE procesoprestacion, string cadenaConexion)
        {
            // Each Insertar call saves on its own, and those saves join this transaction; if any
            // step throws, Commit is never reached and disposing the transaction rolls all of them
            // back.
            using (var transaction = _peContexto.Database.BeginTransaction())
            {
                // Must run first, because it assigns the CODPRESTACION that every following row
                // copies.
                InsertarPrestacion(prestacion, cadenaConexion);

                prestacioninfo.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarPrestacionInfo(prestacioninfo);

                // The Ces, Pen and Aux rows are optional and are skipped when null.
                if (prestacionCes != null)
                {
                    prestacionCes.CODPRESTACION = prestacion.CODPRESTACION;
                    InsertarPrestacionCes(prestacionCes);
                }
                if (prestacionPen != null)
                {
                    prestacionPen.CODPRESTACION = prestacion.CODPRESTACION;
                    InsertarPrestacionPen(prestacionPen);
                }
                if (prestacionAux != null)
                {
                    prestacionAux.CODPRESTACION = prestacion.CODPRESTACION;
                    InsertarPrestacionAux(prestacionAux);
                }

                // Unlike the three rows above, the process-step row is not checked for null.
                procesoprestacion.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarProcesoPrestacion(procesoprestacion);

                transaction.Commit();
                return prestacion.CODPRESTACION;
            }
        }


        public void InsertarPrestacion(Prestacion_MPE modelo, string cadenaConexion)
        {

            // When no tercero with this code exists, RADICADOPOROFICIONIT keeps whatever value the
            // caller set.
            var terceroGALBEDEX = _FMContexto.Terceros_MFM.FirstOrDefault(x => x.CODTERCERO == 999);// Codigo tercero GALBEDEX

            if (terceroGALBEDEX != null)
                modelo.RADICADOPOROFICIONIT = terceroGALBEDEX.NIT.ToString();

            // The code is assigned before Add so the row is inserted with its final key.
            modelo.CODPRESTACION = ObtenerConsecutivoPrestacion(cadenaConexion);
            _peContexto.Prestacion_MPE.Add(modelo);
            _peContexto.SaveChanges();
        }


        public decimal ObtenerConsecutivoPrestacion(string cadenaConexion)
        {
            decimal Id = 0;
            // Gap search runs only when the setting reads exactly "S"; it defaults to "N".
            var BuscarEspacionPres = this.Motor.LeerConfiguracion2Ent_TO("BuscarEspacionPres", "N", cadenaConexion) == "S";
            decimal IniBusqEspaciosPrest = Convert.ToDecimal(this.Motor.LeerConfiguracion2Ent_TO("IniBusqEspaciosPresGen", "0", cadenaConexion));

            // Setting 6305, default "1000", acts as the floor for generated codes in both
            // branches.
            decimal minConsecutivoGalbedex = Convert.ToDecimal(this.Motor.LeerConfiguracion_TO(6305, "1000", cadenaConexion));
            if (!BuscarEspacionPres)
            {
                if (_peContexto.Prestacion_MPE.Any()) Id = _peContexto.Prestacion_MPE.Max(x => x.CODPRESTACION);

                // Example: with a max of 500 and a floor of 1000 the result is 1001; with a max of
                // 1500 it is 1501; an empty table gives 1001.
                Id = (Id >= minConsecutivoGalbedex) ? Id : minConsecutivoGalbedex; // Ajustar a mínimo configurado
                return Id + 1;
            }
            else
            {
                // An empty table returns 1 here without applying the floor.
                if (!_peContexto.Prestacion_MPE.Any()) return Id + 1;

                var datOT = new PrestacionBD_TO(this.Motor);
                // All existing codes are loaded into a set and passed with the "PresGeneral"
                // label, the configured start and the floor; whatever code the search returns is
                // used as is.
                var NumerosDeOT = _peContexto.Prestacion_MPE.Select(x => x.CODPRESTACION).ToHashSet();
                var IdOT = datOT.BuscarEspaciosCodPrestacion(NumerosDeOT, "PresGeneral", IniBusqEspaciosPrest, minConsecutivoGalbedex, cadenaConexion);

                return IdOT;
            }

        }

        /// <summary>
        /// These four inserts each save immediately; called from CrearPrestacionOT they run inside
        /// its open transaction.
        /// </summary>
        public void InsertarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            _peContexto.PrestacionInfo_MPE.Add(modelo);
            _peContexto.SaveChanges();
        }
        public void InsertarPrestacionCes(PrestacionOTCes_MPE modelo)
        {
            _peContexto.PrestacionOTCes_MPE.Add(modelo);
            _peContexto.SaveChanges();
        }
        public void InsertarPrestacionPen(PrestacionOTPen_MPE modelo)
        {
            _peContexto.PrestacionOTPen_MPE.Add(modelo);
            _peContexto.SaveChanges();
        }
        public void InsertarPrestacionAux(PrestacionOTAux_MPE modelo)
        {
            _peContexto.PrestacionOTAux_MPE.Add(modelo);
            _peContexto.SaveChanges();
        }

        /// <summary>
        /// When usuarioPagoGALBEDEX is null, the step is recorded under the current engine user,
        /// stamped with local server time.
        /// </summary>
        public void InsertarProcesoPrestacion(ProcesoPrestacionOT_MPE procesoprestacion, string usuarioPagoGALBEDEX = null)
        {
            // Max plus one: with steps 1 to 7 stored the new step gets 8, and an empty table gives
            // 1.
            procesoprestacion.CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion();
            procesoprestacion.FECHA = DateTime.Now;
            procesoprestacion.USUARIO = usuarioPagoGALBEDEX ?? this.Motor.Usuario;
            _peContexto.ProcesoPrestacionOT_MPE.Add(procesoprestacion);
            _peContexto.SaveChanges();
        }

        public decimal ObtenerConsecutivoProcesoPrestacion()
        {
            decimal Id = 0;
            if (_peContexto.ProcesoPrestacionOT_MPE.Any())
                Id = _peContexto.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION);
            return Id + 1;
        }

        /// <summary>
        /// Returns an empty list when the Prestacion has no recorded steps.
        /// </summary>
        public List<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return _peContexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public EstadoPrestacionOT_MPE SeleccionarEstadoOT(decimal codEstadoPrestacion)
        {
            return _peContexto.EstadoPrestacionOT_MPE.FirstOrDefault(x => x.CODESTADOPRESTACION == codEstadoPrestacion);
        }

        public PrestacionOT_VPE SeleccionarPrestacionOT(decimal codPrestacion)
        {
            return _peContexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public TipoPrestacionOT_MPE SeleccionarTipoPrestacionOT(decimal codTipoPrestacion)
        {
            return _peContexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion);
        }

        public void ActualizarDesistimiento(decimal codPrestacion, decimal codTipoPrestacion, decimal codMotivoDesistimiento, string obsDesistimiento)
        {
            // The comparison uses the parent type's TIPOPRE, not the given type's own value.
            var tipoPrestacion = TipoPresXCodTipoPrestacion(codTipoPrestacion);

            // At most one branch matches; any other value, including null, changes no row here.
            if (tipoPrestacion == "PEN")
            {
                var modeloPen = SeleccionarPrestacionPen(codPrestacion);
                modeloPen.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
                modeloPen.OBSDESISTIMIENTO = obsDesistimiento;
                // Each branch sets the same state code 99 and the current local time alongside the
                // withdrawal reason and note.
                modeloPen.CODESTADOPRESTACION = 99;
                modeloPen.FECHAESTADO = DateTime.Now;
            }
            if (tipoPrestacion == "AUX")
            {
                var modeloAux = SeleccionarPrestacionAux(codPrestacion);
                modeloAux.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
                modeloAux.OBSDESISTIMIENTO = obsDesistimiento;
                modeloAux.CODESTADOPRESTACION = 99;
                modeloAux.FECHAESTADO = DateTime.Now;
            }
            if (tipoPrestacion == "CES")
            {
                var modeloCes = SeleccionarPrestacionCes(codPrestacion);
                modeloCes.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
                modeloCes.OBSDESISTIMIENTO = obsDesistimiento;
                modeloCes.CODESTADOPRESTACION = 99;
                modeloCes.FECHAESTADO = DateTime.Now;
            }
            // The rows above were loaded through tracked queries, so one SaveChanges persists
            // their changes together with anything else the shared context is tracking.
            _peContexto.SaveChanges();
        }
        public PrestacionOTPen_MPE SeleccionarPrestacionPen(decimal codPrestacion)
        {
            return _peContexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        public PrestacionOTCes_MPE SeleccionarPrestacionCes(decimal codPrestacion)
        {
            return _peContexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        public PrestacionOTAux_MPE SeleccionarPrestacionAux(decimal codPrestacion)
        {
            return _peContexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        public ProcesoPrestacionOT_MPE SeleccionarProcesoPrestacionOT(decimal codProceso)
        {
            return _peContexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProceso);
        }


    }
}
