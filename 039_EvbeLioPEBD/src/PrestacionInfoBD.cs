/*
 * Reads and updates records of a prestación, which may be an auxilio, a pension or one of three OT
 * kinds, through one Entity Framework context that the whole instance shares. Lookups return a
 * row, a type test or a state code for a given prestación or process code. Each public update
 * method for auxilio, pension or OT copies the info fields first. It then may replace the
 * solicitante name on the matching type row, and runs both steps inside one database transaction.
 * ActualizarPrestacionInfo can also be called alone, and then its save stands by itself.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System.Data.Entity;
using System.Linq;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;

namespace EvbeLio.PE.BD
{
    public class PrestacionInfoBD : BaseBD
    {
        /// <summary>
        /// Created from the engine in the constructor and used by every method. Rows loaded by one
        /// call stay tracked, and any later SaveChanges on this context writes them.
        /// </summary>
        PEPrestacionContexto _contexto = null;

        public PrestacionInfoBD(Motor MotorBD) : base(MotorBD) => _contexto = new PEPrestacionContexto(Motor);
        /// <summary>
        /// The context is disposed only when disposing is true, but the reference is cleared in
        /// both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each of these lookups returns the first row whose key matches, or null when no row does.
        /// </summary>
        public Prestacion_MPE SeleccionarPrestacion(decimal codPrestacion) => _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion) => _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        public Empleado_MPP DatosEmpleado(decimal codEmpleado) => _contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
        public Docente_MPP DatosDocente(decimal numVinculacion) => _contexto.Docente_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
        /// <summary>
        /// These type tests are independent queries against separate tables, so they do not rule
        /// one another out.
        /// </summary>
        public bool EsAuxilio(decimal codPrestacion) => _contexto.Auxilio_MPE.Any(x => x.CODPRESTACION == codPrestacion);
        public bool EsPension(decimal codPrestacion) => _contexto.PrestacionPension_MPE.Any(x => x.CODPRESTACION == codPrestacion);

        public bool EsOT(decimal codPrestacion)
        {
            // The three OT tables are projected to the same anonymous shape so that Union can
            // combine them into one query. A code found in any one of them, for example only in
            // the Ces table, makes the result true.
            var q1 = _contexto.PrestacionOTPen_MPE.Select(x => new { x.CODPRESTACION });
            var q2 = _contexto.PrestacionOTAux_MPE.Select(x => new { x.CODPRESTACION }).Union(q1);
            var q3 = _contexto.PrestacionOTCes_MPE.Select(x => new { x.CODPRESTACION }).Union(q2);

            return q3.Any(x => x.CODPRESTACION == codPrestacion);
        }

        public void ActualizarPrestacionInfoAux(PrestacionInfo_MPE modelo, string solicitante)
        {
            // The info save and the solicitante save both run inside this transaction. If either
            // throws before Commit, disposing the uncommitted transaction rolls back both.
            using (var tran = _contexto.Database.BeginTransaction())
            {
                ActualizarPrestacionInfo(modelo);
                // The employee code of the model is the value compared against the stored
                // solicitante code.
                ActualizarSolicitanteAuxilio(modelo.CODPRESTACION, modelo.CODEMPLEADO, solicitante);
                tran.Commit();
            }
        }
        private void ActualizarSolicitanteAuxilio(decimal codPrestacion, decimal codSolicitante, string solicitante)
        {
            // A blank or whitespace name skips this step, but the info changes saved just before
            // are still committed by the caller.
            if (string.IsNullOrWhiteSpace(solicitante)) return;

            var modelo = _contexto.Auxilio_MPE.FirstOrDefault(x=>x.CODPRESTACION == codPrestacion);

            // A matching auxilio row is expected to exist. The name is replaced only when the
            // stored solicitante is the same employee: a stored 100 with employee 100 updates,
            // while a stored 200 leaves the name unchanged.
            if (modelo.CODSOLICITANTE == codSolicitante)
            {
                modelo.SOLICITANTE = solicitante;
                _contexto.SaveChanges();
            }
        }

        public void ActualizarPrestacionInfoPen(PrestacionInfo_MPE modelo, string solicitante)
        {
            // Same two-step transaction as the auxilio version, applied to the pension row.
            using (var tran = _contexto.Database.BeginTransaction())
            {
                ActualizarPrestacionInfo(modelo);
                ActualizarSolicitantePension(modelo.CODPRESTACION, modelo.CODEMPLEADO, solicitante);
                tran.Commit();
            }
        }
        private void ActualizarSolicitantePension(decimal codPrestacion, decimal codSolicitante, string solicitante)
        {
            if (string.IsNullOrWhiteSpace(solicitante)) return;

            // A matching pension row is expected to exist, and the same rule applies: the name
            // changes only when the stored solicitante code equals the employee code.
            var modelo = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (modelo.CODSOLICITANTE == codSolicitante)
            {
                modelo.SOLICITANTE = solicitante;
                _contexto.SaveChanges();
            }
        }

        public void ActualizarPrestacionInfoOT(PrestacionInfo_MPE modelo, string solicitante, string tipoPre)
        {
            using (var tran = _contexto.Database.BeginTransaction())
            {
                ActualizarPrestacionInfo(modelo);
                ActualizarSolicitanteOT(modelo.CODPRESTACION, modelo.CODEMPLEADO, solicitante, tipoPre);
                tran.Commit();
            }
        }
        private void ActualizarSolicitanteOT(decimal codPrestacion, decimal codSolicitante, string solicitante, string tipoPre)
        {
            // The blank check comes before the switch, so an unrecognised tipoPre together with a
            // blank name returns without throwing.
            if (string.IsNullOrWhiteSpace(solicitante)) return;

            // tipoPre must be exactly "PEN", "AUX" or "CES", since the comparison is
            // case-sensitive, and it picks which OT table receives the new name.
            switch (tipoPre)
            {
                case "PEN":
                    var modeloPEN = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

                    if (modeloPEN.CODSOLICITANTE == codSolicitante)
                    {
                        modeloPEN.SOLICITANTE = solicitante;
                        _contexto.SaveChanges();
                    }
                    break;

                case "AUX":
                    var modeloAUX = _contexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

                    if (modeloAUX.CODSOLICITANTE == codSolicitante)
                    {
                        modeloAUX.SOLICITANTE = solicitante;
                        _contexto.SaveChanges();
                    }
                    break;

                case "CES":
                    var modeloCES = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

                    if (modeloCES.CODSOLICITANTE == codSolicitante)
                    {
                        modeloCES.SOLICITANTE = solicitante;
                        _contexto.SaveChanges();
                    }
                    break;

                default:
                    // This is thrown inside the caller's transaction, so the info update already
                    // saved is rolled back instead of committed.
                    throw new System.ApplicationException("Prestación OT no definida para actualizar");
            }
        }

        public void ActualizarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            // A row with the model's CODPRESTACION is expected to exist. The key only locates the
            // row and is not copied, and fields not assigned below keep their stored values.
            var informacionModelo = _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

            informacionModelo.NOMBRE1 = modelo.NOMBRE1;
            informacionModelo.NOMBRE2 = modelo.NOMBRE2;
            informacionModelo.APELLIDO1 = modelo.APELLIDO1;
            informacionModelo.APELLIDO2 = modelo.APELLIDO2;

            informacionModelo.CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO;
            informacionModelo.FECHANACIMIENTO = modelo.FECHANACIMIENTO;
            informacionModelo.DIRECCION = modelo.DIRECCION;
            informacionModelo.CODCIUDADRESIDENCIA = modelo.CODCIUDADRESIDENCIA;
            informacionModelo.EMAIL = modelo.EMAIL;
            informacionModelo.TELEFONO = modelo.TELEFONO;
            informacionModelo.EDAD = modelo.EDAD;

            informacionModelo.CODREGIMENCESANTIA = modelo.CODREGIMENCESANTIA;
            informacionModelo.REGIMENCESANTIA = modelo.REGIMENCESANTIA;
            informacionModelo.CODREGIMENPENSIONBASE = modelo.CODREGIMENPENSIONBASE;
            informacionModelo.REGIMENPENSION = modelo.REGIMENPENSION;
            informacionModelo.CODCARGOEMPRESA = modelo.CODCARGOEMPRESA;
            informacionModelo.CARGOEMPRESA = modelo.CARGOEMPRESA;
            informacionModelo.CODCARGONIVEL = modelo.CODCARGONIVEL;
            informacionModelo.CARGONIVEL = modelo.CARGONIVEL;
            informacionModelo.CODDEPENDENCIA = modelo.CODDEPENDENCIA;
            informacionModelo.DEPENDENCIA = modelo.DEPENDENCIA;
            informacionModelo.CODCIUDADUBICACIONLABORAL = modelo.CODCIUDADUBICACIONLABORAL;
            informacionModelo.CODREGIMENCESANTIASFG = modelo.CODREGIMENCESANTIASFG;
            informacionModelo.REGIMENCESANTIASFG = modelo.REGIMENCESANTIASFG;
            informacionModelo.CODREGIMENPENSION = modelo.CODREGIMENPENSION;
            informacionModelo.NUMVINCULACION = modelo.NUMVINCULACION;
            informacionModelo.VINCULACIONDET = modelo.VINCULACIONDET;
            informacionModelo.CODVINCULACIONTIPO = modelo.CODVINCULACIONTIPO;

            // A single save writes every copied field. Inside the wrappers it waits for their
            // Commit, and when called alone it takes effect on its own.
            _contexto.SaveChanges();
        }


        /// <summary>
        /// Both state lookups expect the prestación row to exist and read the state column of its
        /// own table.
        /// </summary>
        public decimal EstadoAuxilio(decimal codPrestacion) => _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACION;
        public decimal EstadoPension(decimal codPrestacion) => _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACIONPENSION;
        public decimal EstadoOT(decimal codPrestacion)
        {
            // The state is carried along in each projection, so the union yields (code, state)
            // pairs across all three OT tables.
            var q1 = _contexto.PrestacionOTPen_MPE.Select(x => new { x.CODPRESTACION, x.CODESTADOPRESTACION });
            var q2 = _contexto.PrestacionOTAux_MPE.Select(x => new { x.CODPRESTACION, x.CODESTADOPRESTACION }).Union(q1);
            var q3 = _contexto.PrestacionOTCes_MPE.Select(x => new { x.CODPRESTACION, x.CODESTADOPRESTACION }).Union(q2);

            return q3.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACION;
        }

        /// <summary>
        /// These methods turn a process code into the code of the prestación it belongs to, and
        /// expect the process row to exist.
        /// </summary>
        public decimal CodPrestacionOT(decimal codProceso) => _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProceso).CODPRESTACION;
        public decimal CodPrestacionPension(decimal codProceso) => _contexto.ProcesoPrestacionPension_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONPENSION == codProceso).CODPRESTACION;
    }
}
