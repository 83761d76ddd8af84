/*
 * Reads and writes the database records behind an auxilio-type prestación: its main row, detail
 * info, requester, attorney, beneficiaries, documents, act notifications and the history of
 * process steps. Employee and vinculación data comes from a PEParticularContexto or
 * FMParticularContexto built from the caller's connection string and disposed at the end of each
 * call. Prestación data goes through the shared _peContexto. CrearPrestacionAuxilio,
 * ActualizarPrestacionAuxilio and Desistir run their private insert and update helpers in a fixed
 * order inside one transaction on that context. New keys for prestaciones, process rows and
 * beneficiaries come from the current maximum plus one, and ObtenerUsuarioReparto balances each
 * day's assignments across eligible users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE.TO;
using FendaNo.Comun;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.FM;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Metadata;
using Newtonsoft.Json;
using FendaNo.Modelo.AH;
using Dapper;
using Microsoft.Data.SqlClient;
using FendaNo.Modelo.Particular.PE;
using Microsoft.EntityFrameworkCore.Storage;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.BD.PE.TO
{
    public partial class AuxiliosBD_TO : BaseBD
    {
        /// <summary>
        /// Shared FM context from the Motor, used for alias lookups when no connection string is
        /// given, for the office tercero lookup and for role-based user lists.
        /// </summary>
        private readonly FMContexto _FMContexto;
        /// <summary>
        /// Shared PE context. Every insert and update helper calls SaveChanges on it, so a
        /// transaction begun on this context covers all of their writes.
        /// </summary>
        private readonly PEContexto _peContexto;

        /// <summary>
        /// Takes both shared contexts from the same Motor passed to the base class, so
        /// Motor.Usuario and Motor.Settings used below match these contexts.
        /// </summary>
        public AuxiliosBD_TO(Motor motor) : base(motor)
        {
            _FMContexto = motor.FMContexto;
            _peContexto = motor.PEContexto;
        }
        /// <summary>
        /// Lists the employee's vinculación detail rows that have a start date and a record type of
        /// 1 or 2. Each row is paired with the alias output for its scheme and the result is
        /// ordered by FechaIni.
        /// </summary>
        public List<ValidaAdministrativo_M_TO> ValidarAdministrativo(decimal codEmpleado, string cadenaConexion)
        {
            const string ACCION_OBJETO = "IXDEDOR_DESQU";

            const decimal VINCULACION = 1;
            const decimal SITUACIONFONDO = 2;

            using (var _peParticularContexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var tipoRegList = new List<decimal>() { VINCULACION, SITUACIONFONDO };

                // Rows without FECHAINI are excluded here, so every item in the result has a start
                // date to sort on.
                var lista = _peParticularContexto.VinculacionDet_MPP.Where(x => x.CODEMPLEADO == codEmpleado && x.FECHAINI != null && tipoRegList.Contains(x.TIPOREG)).ToList();

                var result = new List<ValidaAdministrativo_M_TO>();

                foreach(var item in lista)
                {
                    // The scheme code is turned into a string because alias entries are keyed by
                    // text, for example CODESQUEMA 7 is looked up as "7".
                    var codEsquema = item.CODESQUEMA.ToString();

                    // Runs one alias query per detail row. A scheme with no alias entry is not an
                    // error here and yields an empty Estado.
                    var aliasNumero = _peParticularContexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == ACCION_OBJETO && x.CODENTRADA == codEsquema);

                    result.Add(new ValidaAdministrativo_M_TO()
                    {
                        CodEmpleado = item.CODEMPLEADO,
                        FechaIni = item.FECHAINI,
                        FechaFin = item.FECHAFIN,
                        Estado = aliasNumero != null ? aliasNumero.CODSALIDA : string.Empty,
                    });
                }

                return result.OrderBy(x => x.FechaIni).ToList();
            }
        }

        /// <summary>
        /// True when at least one vinculación of the employee carries the given vinculación state
        /// code.
        /// </summary>
        public bool ExisteEmpleadoXVinculacionEstado(decimal codEmpleado, decimal codVinculacionEstado, string cadenaConexion)
        {
            using (var _peParticularContexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return _peParticularContexto.Vinculacion_MPP.Any(x => x.CODEMPLEADO == codEmpleado && x.CODVINCULACIONESTADO == codVinculacionEstado);
            }
        }
        /// <summary>
        /// Translates an alias input value to its output value. With a non-empty connection string
        /// the lookup uses the particular context's table; otherwise it uses the shared FM table.
        /// In both branches a missing entry throws ApplicationException naming the alias and the
        /// input.
        /// </summary>
        public string CargarDatosAlias(string codAliasNumero, string codEntrada, string cadenaConexion)
        {
            if (!string.IsNullOrEmpty(cadenaConexion))
            {
                using (var _peParticularContexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
                {
                    var AliasNumeroDet_MH=_peParticularContexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);

                    if (AliasNumeroDet_MH == null) throw new ApplicationException($"Alias:{codAliasNumero}/entrada:{codEntrada} no esta configurado");
                        
                    return AliasNumeroDet_MH.CODSALIDA;
                }

            }

            // Reached only when cadenaConexion is null or empty, because the branch above always
            // returns or throws.
            var AliasNumeroDet_MFM= _FMContexto.AliasNumeroDet_MFM.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);

            if (AliasNumeroDet_MFM == null) throw new ApplicationException($"Alias:{codAliasNumero}/entrada:{codEntrada} no esta configurado");   

            return AliasNumeroDet_MFM.CODSALIDA;
        }

        /// <summary>
        /// Returns the employee's vinculación with the latest FECHAINGRESOEMPRESA, or null if the
        /// employee has none.
        /// </summary>
        public Vinculacion_MPP TupleVinculacionCausaRetiro(decimal codEmpleado, string cadenaConexion)
        {
            using (var _peParticularContexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var result = _peParticularContexto.Vinculacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado).OrderByDescending(x => x.FECHAINGRESOEMPRESA).FirstOrDefault();

                return result;
            }            
        }

        /// <summary>
        /// Reads the employee from the FM particular context rather than the PE one, and returns
        /// null when no row matches.
        /// </summary>
        public Empleado_MPP DatosEmpleado(decimal codEmpleado, string cadenaConexion)
        {
            using (var _fmParticularContexto = new FMParticularContexto(cadenaConexion, Motor.Settings))
            {
                return _fmParticularContexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
            }
        }

        public List<Vinculacion_MPP> SeleccionarVinculacionLista(decimal CodEmpleado, string cadenaConexion = "")
        {
            using (var _peParticularContexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return _peParticularContexto.Vinculacion_MPP
                    .Where(x => x.CODEMPLEADO == CodEmpleado).ToList();
            }
        }

        public List<VinculacionDet_MPP> SeleccionarVinculacionDetLista(decimal numVinculacion, string cadenaConexion = "")
        {
            using (var _peParticularContexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return _peParticularContexto.VinculacionDet_MPP
                    .Where(x => x.NUMVINCULACION == numVinculacion).ToList();
            }
        }

        /// <summary>
        /// Creates a prestación with its info, auxilio, optional external requester and first
        /// process row, and returns the new prestación code. The main row must be inserted first
        /// because its generated CODPRESTACION is copied into every child row before that child is
        /// saved.
        /// </summary>
        public decimal CrearPrestacionAuxilio(Prestacion_MPE prestacion,
            Auxilio_MPE auxilio,
            PrestacionInfo_MPE prestacionInfo,
            ProcesoPrestacionAuxilio_MPE procesoPrestacion,
            AuxilioSolicitanteExterno_MPE solicitante, string cadenaConexion)
        {
            // Each helper calls SaveChanges on its own. If any step throws, the transaction is
            // disposed without Commit and EF Core rolls back the rows already saved.
            using (IDbContextTransaction transaction = _peContexto.Database.BeginTransaction())
            {
                Insertar(prestacion, cadenaConexion);

                prestacionInfo.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarPrestacionInfo(prestacionInfo);

                auxilio.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarAuxilio(auxilio);

                // The requester row is saved only when it has a document number and the auxilio
                // subtype is in the third-party list. Otherwise the solicitante argument is
                // ignored.
                if (solicitante.NUMDOCUMENTO != null && TipoPrestacionAuxilioEnum_TO.ListaParaTerceros().Contains(auxilio.CODSUBTIPOPRESTACION))
                {
                    solicitante.CODPRESTACION = prestacion.CODPRESTACION;
                    InsertarSolicitante(solicitante);
                }

                procesoPrestacion.CODPRESTACION = prestacion.CODPRESTACION;
                // Assigns the process row a new code, the EnProceso step state and the creating
                // user, whatever those fields held on entry.
                InsertarProcesoPrestacion(procesoPrestacion);

                transaction.Commit();

                return prestacion.CODPRESTACION;
            }
        }

        /// <summary>
        /// Fills in the office NIT when tercero 999 exists, then assigns the next prestación code
        /// and the creation time, and saves the row.
        /// </summary>
        private void Insertar(Prestacion_MPE modelo, string cadenaConexion)
        {
            var oficina = _FMContexto.Terceros_MFM.FirstOrDefault(x => x.CODTERCERO == 999);
            if (oficina != null) modelo.RADICADOPOROFICIONIT = oficina.NIT.ToString();

            // The code is computed before Add so that the caller can read it back from modelo
            // after the insert.
            modelo.CODPRESTACION = ObtenerConsecutivoPrestacion(cadenaConexion);
            modelo.FECHACREACION = DateTime.Now;
            _peContexto.Prestacion_MPE.Add(modelo);

            _peContexto.SaveChanges();
        }

        private void InsertarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            _peContexto.PrestacionInfo_MPE.Add(modelo);

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// FECHAESTADO is always overwritten with the current time, so a value set by the caller is
        /// lost.
        /// </summary>
        private void InsertarAuxilio(Auxilio_MPE modelo)
        {
            modelo.FECHAESTADO = DateTime.Now;

            _peContexto.Auxilio_MPE.Add(modelo);

            _peContexto.SaveChanges();
        }

        private void InsertarSolicitante(AuxilioSolicitanteExterno_MPE modelo)
        {
            _peContexto.AuxilioSolicitanteExterno_MPE.Add(modelo);

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Returns the highest existing process code plus one, or 1 when the table is empty. For
        /// example, with a maximum of 41 it returns 42. The Any check avoids calling Max over an
        /// empty set.
        /// </summary>
        private decimal ObtenerConsecutivoProcesoPrestacion()
        {
            decimal maxValue = 0;
            if (_peContexto.ProcesoPrestacionAuxilio_MPE.Any())
                maxValue = _peContexto.ProcesoPrestacionAuxilio_MPE.Max(x => x.CODPROCESOPRESTACION);

            return maxValue + 1;
        }

        /// <summary>
        /// Overwrites the code, step state, creation time and creating user on modelo.
        /// ActualizarPrestacionAuxilio depends on this after reading the caller's CODESTADOPASO.
        /// </summary>
        private void InsertarProcesoPrestacion(ProcesoPrestacionAuxilio_MPE modelo)
        {
            modelo.CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion();
            modelo.CODESTADOPASO = (decimal)EstadoPasoAuxilioEnum_TO.EnProceso.Id;
            modelo.FECHACREA = DateTime.Now;
            modelo.USUARIOCREA = Motor.Usuario;

            _peContexto.ProcesoPrestacionAuxilio_MPE.Add(modelo);

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Finds the employee of the prestación, then returns that employee's most recent confirmed
        /// retirement, meaning a retirement date is set and RETIROCONFIRMADO is "S". Returns null
        /// if there is none.
        /// </summary>
        public Vinculacion_MPP SeleccionarVinculacion(decimal codPrestacion, string cadenaConexion = "")
        {
            // Expects the prestación to exist. With no match, reading CODEMPLEADO from the null
            // result throws before any query runs on the particular context.
            var codEmpleado = _peContexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODEMPLEADO;

            using (var _peParticularContexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var lista = _peParticularContexto.Vinculacion_MPP
                    .Where(x => x.CODEMPLEADO == codEmpleado && x.RETIROFECHA != null && x.RETIROCONFIRMADO == "S")
                    .OrderByDescending(x => x.RETIROFECHA)
                    .ToList();

                return lista.FirstOrDefault();
            }                
        }

        public bool ExistePrestacion(decimal codPrestacion)
        {
            return _peContexto.Prestacion_MPE.Any(x => x.CODPRESTACION == codPrestacion);
        }

        public List<ProcesoPasoAuxilio_MPE> SeleccionarProcesoPasos()
        {
            // Returns the step catalogue in the ORDEN sequence used by the process.
            return _peContexto.ProcesoPasoAuxilio_MPE.OrderBy(x => x.ORDEN).ToList();
        }

        public List<ProcesoPrestacionAuxilio_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            // Sorting by CODPROCESOPRESTACION gives creation order, because new codes are always
            // the maximum plus one. Desistir relies on this to take the latest row as the last
            // element.
            return _peContexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderBy(x => x.CODPROCESOPRESTACION).ToList();
        }
        public string SeleccionarEstadoPrestacion(decimal codEstadoPrestacion)
        {
            // Expects the state code to exist, because the ESTADOPRESTACION text is read from the
            // FirstOrDefault result.
            return _peContexto.EstadoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODESTADOPRESTACION == codEstadoPrestacion).ESTADOPRESTACION;
        }

        public decimal ObtenerCodEmpleadoXPrestacion(decimal codPrestacion)
        {
            // Projects only the two code columns before reading the employee code. Like
            // SeleccionarVinculacion, it expects the prestación to exist.
            return _peContexto.Prestacion_MPE
               .Where(x => x.CODPRESTACION == codPrestacion)
               .Select(p => new Prestacion_M_TO()
               {
                   CodPrestacion = p.CODPRESTACION,
                   CodEmpleado = p.CODEMPLEADO
               }).FirstOrDefault().CodEmpleado;
        }

        public Auxilio_MPE SeleccionarAuxilio(decimal codPrestacion)
        {
            return _peContexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Returns every beneficiary of the prestación. When filtrarTieneDerecho is true, it keeps
        /// only rows whose NOTIENEDERECHO is not "S", and a null flag counts as entitled.
        /// </summary>
        public List<AuxilioBeneficiario_MPE> CargarListaBeneficiarios(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
            var result = _peContexto.AuxilioBeneficiario_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();

            // ToList never returns null, so the null check never fails. The filter runs in memory
            // on the rows already loaded.
            if (filtrarTieneDerecho && result != null && result.Any())
                result = result.Where(x => x.NOTIENEDERECHO != "S").ToList();

            return result;
        }

        public bool ExisteSolicitanteExterno(decimal codPrestacion)
        {
            return _peContexto.AuxilioSolicitanteExterno_MPE.Any(x => x.CODPRESTACION == codPrestacion);
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _peContexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Saves one step of the process. It updates info, requester and auxilio, adds an attorney
        /// and an assignment when given, closes the current process row and opens the next one, all
        /// in one transaction.
        /// </summary>
        public void ActualizarPrestacionAuxilio(Auxilio_MPE auxilio,
            PrestacionInfo_MPE prestacionInfo,
            ProcesoPrestacionAuxilio_MPE procesoPrestacion,
            AuxilioSolicitanteExterno_MPE solicitante,
            AuxilioApoderado_MPE apoderado,
            AuxilioAsignacionDet_MPE asignacion,
            decimal codProcesoPrestacion)
        {
            using (IDbContextTransaction transaction = _peContexto.Database.BeginTransaction())
            {
                ActualizarPrestacionInfo(prestacionInfo);

                if (solicitante.NUMDOCUMENTO != null && TipoPrestacionAuxilioEnum_TO.ListaParaTerceros().Contains(auxilio.CODSUBTIPOPRESTACION))
                {
                    ActualizarAuxilioSolicitanteExterno(solicitante);
                }
                // The attorney is always inserted as a new row, never updated, and only when it
                // carries a document number.
                if (apoderado != null && apoderado.NUMDOCUMENTO != null)
                {
                    InsertarAuxilioApoderado(apoderado);
                }

                ActualizarAuxilio(auxilio);

                // Must run before InsertarProcesoPrestacion. It closes the row given by
                // codProcesoPrestacion using the step state the caller put in procesoPrestacion.
                // The insert below then overwrites that same field with EnProceso, so reversing
                // the two calls would close the old row as EnProceso.
                ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);

                procesoPrestacion.CODPRESTACION = auxilio.CODPRESTACION;
                InsertarProcesoPrestacion(procesoPrestacion);

                // A CODPRESTACION of zero or less marks "no assignment". InsertarAuxilioAsignacion
                // also skips pairs that already exist.
                if (asignacion.CODPRESTACION > 0)
                    InsertarAuxilioAsignacion(asignacion);

                transaction.Commit();
            }
        }

        /// <summary>
        /// Copies only age, bank, account type, account number and email onto the stored row. Other
        /// columns keep their values. Expects an info row to exist for the prestación.
        /// </summary>
        private void ActualizarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            var entidad = _peContexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);
            entidad.EDAD = modelo.EDAD;
            entidad.CODBANCO = modelo.CODBANCO;
            entidad.CODCUENTATIPO = modelo.CODCUENTATIPO;
            entidad.NUMEROCUENTA = modelo.NUMEROCUENTA;
            entidad.EMAIL = modelo.EMAIL;

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Copies the contact and relationship fields onto the stored requester row. The document
        /// number is not changed. Expects the row to exist.
        /// </summary>
        private void ActualizarAuxilioSolicitanteExterno(AuxilioSolicitanteExterno_MPE modelo)
        {
            var entidad = _peContexto.AuxilioSolicitanteExterno_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

            entidad.PERSONA = modelo.PERSONA;
            entidad.RAZONSOCIAL = modelo.RAZONSOCIAL;
            entidad.DIRECCION = modelo.DIRECCION;
            entidad.CODCIUDAD = modelo.CODCIUDAD;
            entidad.EMAIL = modelo.EMAIL;
            entidad.TELEFONO = modelo.TELEFONO;
            entidad.CODPARENTESCO = modelo.CODPARENTESCO;

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Copies the fields into a fresh entity instead of adding modelo itself, so the caller's
        /// object is not tracked by the context.
        /// </summary>
        private void InsertarAuxilioApoderado(AuxilioApoderado_MPE modelo)
        {
            AuxilioApoderado_MPE entidad = new AuxilioApoderado_MPE()
            {
                CODPRESTACION = modelo.CODPRESTACION,
                APELLIDO1 = modelo.APELLIDO1,
                APELLIDO2 = modelo.APELLIDO2,
                NOMBRE1 = modelo.NOMBRE1,
                NOMBRE2 = modelo.NOMBRE2,
                CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO,
                NUMDOCUMENTO = modelo.NUMDOCUMENTO,
                NUMTARJETAPROFESIONAL = modelo.NUMTARJETAPROFESIONAL,
                NOESABOGADORELACION = modelo.NOESABOGADORELACION,
                DIRECCION = modelo.DIRECCION,
                CODCIUDAD = modelo.CODCIUDAD,
                TELEFONO = modelo.TELEFONO,
                EMAIL = modelo.EMAIL
            };

            _peContexto.AuxilioApoderado_MPE.Add(entidad);

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Updates the stored auxilio from modelo. Some date fields are only filled while they are
        /// still empty. CRONOGRAMA and MENSAJEPAGO change only when their flags are true, and
        /// ActualizarPrestacionAuxilio leaves both flags false.
        /// </summary>
        private void ActualizarAuxilio(Auxilio_MPE modelo, bool actualizarCronograma = false, bool actualizarMensajePago = false)
        {
            var entidad = _peContexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

            // For an occupational-illness auxilio with no event date stored yet, the event date
            // comes from the dictamen date. Every other case overwrites the stored event date with
            // modelo's value, including a null one.
            if (!entidad.FECHAOCURRENCIAEVENTO.HasValue && entidad.CODSUBTIPOPRESTACION == (decimal)TipoPrestacionAuxilioEnum_TO.AuxilioEnfermedadProfesional.Id)
                entidad.FECHAOCURRENCIAEVENTO = modelo.FECHADICTAMEN;
            else
                entidad.FECHAOCURRENCIAEVENTO = modelo.FECHAOCURRENCIAEVENTO;

            entidad.FECHADICTAMEN = modelo.FECHADICTAMEN;
            entidad.CODPROCESOPASO = modelo.CODPROCESOPASO;
            entidad.CODESTADOPRESTACION = modelo.CODESTADOPRESTACION;
            entidad.FECHAESTADO = DateTime.Now;
            entidad.NUMRADICADO = modelo.NUMRADICADO;
            entidad.FECHARADICADO = modelo.FECHARADICADO;
            entidad.VALORGASTOS = modelo.VALORGASTOS;
            entidad.CODCAUSAFALLECIMIENTO = modelo.CODCAUSAFALLECIMIENTO;
            entidad.DISMININUCIONCAPLAB = modelo.DISMININUCIONCAPLAB;
            // These are write-once fields. The start-of-request date is set to now on the first
            // update, and the prescription date and MESCODPRESPEN are taken from modelo only while
            // the stored value is empty.
            if (!entidad.FECHAINICIOSOLICITUD.HasValue) entidad.FECHAINICIOSOLICITUD = DateTime.Now;
            if (!entidad.FECHAPRESCRIPCION.HasValue) entidad.FECHAPRESCRIPCION = modelo.FECHAPRESCRIPCION;

            if (actualizarCronograma) entidad.CRONOGRAMA = modelo.CRONOGRAMA;
            if (actualizarMensajePago) entidad.MENSAJEPAGO = modelo.MENSAJEPAGO;
            if (!entidad.MESCODPRESPEN.HasValue) entidad.MESCODPRESPEN = modelo.MESCODPRESPEN;

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Sets the step state and the modify audit fields of one process row. Expects the row to
        /// exist.
        /// </summary>
        private void ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            var entidad = _peContexto.ProcesoPrestacionAuxilio_MPE
                .FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);

            entidad.CODESTADOPASO = codEstadoPaso;
            entidad.FECHAMODIFICA = DateTime.Now;
            entidad.USUARIOMODIFICA = Motor.Usuario;

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Adds the assignment only if no row already has the same prestación and assignment code.
        /// A repeated call is therefore a no-op rather than a duplicate.
        /// </summary>
        public void InsertarAuxilioAsignacion(AuxilioAsignacionDet_MPE modelo)
        {
            bool existe = ExisteAuxilioAsignacion(modelo.CODPRESTACION, modelo.CODAUXILIOASIGNACION);

            if (!existe)
            {
                _peContexto.AuxilioAsignacionDet_MPE.Add(modelo);

                _peContexto.SaveChanges();
            }
        }
        public bool ExisteAuxilioAsignacion(decimal codPrestacion, decimal codAuxilioAsignacion)
        {
            return _peContexto.AuxilioAsignacionDet_MPE
                .Any(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOASIGNACION == codAuxilioAsignacion);
        }

        /// <summary>
        /// Copies the schedule and payment message from the auxilio onto one beneficiary and stores
        /// the auxilio's prestación state as the payment state. Does nothing when the beneficiary
        /// is not found.
        /// </summary>
        private void ActualizarBeneficiario(Auxilio_MPE auxilio, decimal codAuxilioBeneficiario)
        {
            var entidad = _peContexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
            if (entidad != null)
            {
                entidad.CRONOGRAMA = auxilio.CRONOGRAMA;
                entidad.MENSAJEPAGO = auxilio.MENSAJEPAGO;
                entidad.CODESTADOPAGO = auxilio.CODESTADOPRESTACION;
                entidad.FECHAESTADO = DateTime.Now;

                _peContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Records a notification for an act. The notification state starts at 1, and the creation
        /// and notification times are both set to now.
        /// </summary>
        public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            ActoNotifAuxilio_MPE entidad = new ActoNotifAuxilio_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODAUXILIOACTO = codActo,
                CODACTONOTIFESTADO = 1,
                FECHACREACION = DateTime.Now,
                FECHANOTIFICACION = DateTime.Now
            };

            _peContexto.ActoNotifAuxilio_MPE.Add(entidad);

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Links an act to a process row. Does nothing if the act does not exist for that
        /// prestación.
        /// </summary>
        public void AsociarActoYProceso(decimal codPrestacion, decimal codActo, decimal codProcesoPrestacion)
        {
            var entidad = _peContexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOACTO == codActo);

            if (entidad != null)
            {
                entidad.CODPROCESOPRESTACION = codProcesoPrestacion;

                _peContexto.SaveChanges();
            }                      
        }

        /// <summary>
        /// Chooses which user receives the next case for an assignment type on a given day. The
        /// candidates come from roles when the state is ValidacionLiquidacion and from the object
        /// permission view otherwise. An empty candidate list throws the "PENOUSUROL" message.
        /// </summary>
        public string ObtenerUsuarioReparto(string accionObjeto, decimal codAuxilioAsignacion, decimal codEstadoPrestacion, DateTime fechaDia, decimal limite, string cadenaConexion)
        {
            List<string> usuarios = new List<string>();

            if (codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum_TO.ValidacionLiquidacion.Id)
                usuarios = ObtenerUsuariosGalbedex(accionObjeto);
            else
                usuarios = ObtenerUsuariosSED(accionObjeto, cadenaConexion);

            var prestacionBD = new PrestacionBD_TO(Motor);
            if (usuarios.Count() == 0)
                throw new ApplicationException(prestacionBD.ObtenerMensaje("PENOUSUROL", cadenaConexion));

            // Counts only assignment rows whose state matches the auxilio's current state, because
            // both the prestación and the state are join keys. An assignment whose prestación has
            // moved on to another state is not counted.
            var asignacion =
            (from a in _peContexto.Auxilio_MPE
             join aad in _peContexto.AuxilioAsignacionDet_MPE
             on new { CODPRESTACION = a.CODPRESTACION, CODESTADOPRESTACION = a.CODESTADOPRESTACION }
             equals new { CODPRESTACION = aad.CODPRESTACION, CODESTADOPRESTACION = aad.CODESTADOPRESTACION }
             where
             usuarios.Contains(aad.USUARIO)
             && aad.CODAUXILIOASIGNACION == codAuxilioAsignacion
             && aad.FECHA.Year == fechaDia.Year
             && aad.FECHA.Month == fechaDia.Month
             && aad.FECHA.Day == fechaDia.Day

             select aad).ToList();

            // Builds one tally per candidate, including candidates with no rows. CantidadDia
            // counts all of the user's same-day assignments of this type, and CantidadEstado
            // counts only those in the requested state.
            var result = usuarios.Select(usuario => new AuxilioUsuarioAsignado_TO()
            {
                Usuario = usuario,
                CantidadDia = asignacion.Count(x => x.USUARIO == usuario),
                CantidadEstado = asignacion.Count(x => x.USUARIO == usuario && x.CODESTADOPRESTACION == codEstadoPrestacion)
            }).ToList();

            var usuariosBajoLimite = result.Where(x => x.CantidadDia < limite);

            // While someone is under the daily limit, the choice goes to the user with the fewest
            // cases in this state, with ties broken by daily total. For example, with limit 5 and
            // tallies A(day 3, state 2), B(day 4, state 1) and C(day 5, state 0), C is excluded
            // and B is chosen. OrderBy is stable, so equal tallies fall back to the candidate list
            // order.
            if (usuariosBajoLimite.Count() > 0)
            {
                return result.Where(x => x.CantidadDia < limite).OrderBy(x => x.CantidadEstado).ThenBy(x => x.CantidadDia).FirstOrDefault().Usuario;
            }
            else
            {
                // When every user is at or over the limit, the daily total becomes the first key,
                // so the least loaded user overall is chosen.
                return result.OrderBy(x => x.CantidadDia).ThenBy(x => x.CantidadEstado).FirstOrDefault().Usuario;
            }
        }

        /// <summary>
        /// Usuarios activos (INACTIVO "N") con permiso "U" sobre el objeto, de la vista UsuarioXObjeto_VPE de la entidad,
        /// como en PrestacionEconomicaBD.ObtenerUsuariosSED.
        /// </summary>
        public List<string> ObtenerUsuariosSED(string objeto, string cadenaConexion)
        {
            using (var _peParticularContexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Distinct removes repeats when a user has the permission through more than one
                // row of the view.
                return _peParticularContexto.UsuarioXObjeto_VPE.Where(x => x.INACTIVO == "N" && x.PERMISO == "U" && x.OBJETO == objeto)
                    .Select(x => x.USUARIO).Distinct().ToList();
            }
        }

        /// <summary>
        /// Returns active users holding the role named by accion, read from the shared FM context.
        /// Unlike ObtenerUsuariosSED it applies no Distinct.
        /// </summary>
        public List<string> ObtenerUsuariosGalbedex(string accion)
        {
            return (from u in _FMContexto.Usuario_MH
                    join ru in _FMContexto.RolUsuario_MH on u.USUARIO equals ru.USUARIO
                    where u.INACTIVO == "N" && ru.ROL == accion
                    select u.USUARIO).ToList();
        }

        public List<AuxilioBeneficiarioControl_MPE> SeleccionarAuxilioBeneficiarioControlLista()
        {
            return _peContexto.AuxilioBeneficiarioControl_MPE.OrderBy(x => x.ORDEN).ToList();
        }

        /// <summary>
        /// Stores a beneficiary under a new code. The form's placeholders become nulls: a string
        /// "NA" or a numeric 0 is treated as "no value". For example, CodBanco 0 and NumeroCuenta
        /// "NA" are both saved as null.
        /// </summary>
        public void GuardarBeneficiario(AuxilioBeneficiario_M_TO modelo)
        {
            var auxBenef = new AuxilioBeneficiario_MPE()
            {
                CODAUXILIOBENEFICIARIO = ObtenerConsecutivoBeneficiario(),
                CODPRESTACION = modelo.CodPrestacion,
                CODTIPODOCUMENTO = modelo.CodTipoDocumento,
                NUMDOCUMENTO = modelo.NumDocumento,
                NOMBRECOMPLETO = modelo.NombreCompleto,
                APELLIDO1 = modelo.Apellido1,
                APELLIDO2 = modelo.Apellido2,
                NOMBRE1 = modelo.Nombre1,
                NOMBRE2 = modelo.Nombre2,
                FECHANACIMIENTO = modelo.FechaNacimiento,
                EDAD = modelo.Edad,
                CODPARENTESCO = modelo.CodParentesco,
                CODBANCO = modelo.CodBanco == 0 ? null : modelo.CodBanco,
                CODTIPOPAGO = modelo.CodTipoPago == 0 ? null : modelo.CodTipoPago,
                CODCUENTATIPO = modelo.CodCuentaTipo != "NA" ? modelo.CodCuentaTipo : null,
                NUMEROCUENTA = modelo.NumeroCuenta != "NA" ? modelo.NumeroCuenta : null,
                RPTECODTIPODOCUMENTO = modelo.RpteCodTipoDocumento == 0 ? null : modelo.RpteCodTipoDocumento,
                RPTENUMDOCUMENTO = modelo.RpteNumDocumento != "NA" ? modelo.RpteNumDocumento : null,
                RPTENOMBRECOMPLETO = modelo.RpteNombreCompleto != "NA" ? modelo.RpteNombreCompleto : null,
                RPTEAPELLIDO1 = modelo.RpteApellido1 != "NA" ? modelo.RpteApellido1 : null,
                RPTEAPELLIDO2 = modelo.RpteApellido2 != "NA" ? modelo.RpteApellido2 : null,
                RPTENOMBRE1 = modelo.RpteNombre1 != "NA" ? modelo.RpteNombre1 : null,
                RPTENOMBRE2 = modelo.RpteNombre2 != "NA" ? modelo.RpteNombre2 : null,
                RPTENUMTARJETAPROFESIONAL = modelo.RpteNumTarjetaProfesional != "NA" ? modelo.RpteNumTarjetaProfesional : null,
                RPTERELACION = modelo.RpteRelacion != "NA" ? modelo.RpteRelacion : null,
                RPTEDIRECCION = modelo.RpteDireccion != "NA" ? modelo.RpteDireccion : null,
                RPTECODCIUDAD = modelo.RpteCodCiudad == 0 ? null : modelo.RpteCodCiudad,
                RPTETELEFONO = modelo.RpteTelefono != "NA" ? modelo.RpteTelefono : null,
                RPTEEMAIL = modelo.RpteEmail != "NA" ? modelo.RpteEmail : null,
                RPTECODBANCO = modelo.RpteCodBanco == 0 ? null : modelo.RpteCodBanco,
                RPTECODTIPOPAGO = modelo.RpteCodTipoPago == 0 ? null : modelo.RpteCodTipoPago,
                RPTECODCUENTATIPO = modelo.RpteCodCuentaTipo != "NA" ? modelo.RpteCodCuentaTipo : null,
                RPTENUMEROCUENTA = modelo.RpteNumeroCuenta != "NA" ? modelo.RpteNumeroCuenta : null,
            };

            _peContexto.AuxilioBeneficiario_MPE.Add(auxBenef);

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Same maximum-plus-one rule as the process codes. It returns 1 for an empty table, and 13
        /// when the highest beneficiary code is 12.
        /// </summary>
        private decimal ObtenerConsecutivoBeneficiario()
        {
            decimal maxValue = 0;
            if (_peContexto.AuxilioBeneficiario_MPE.Any())
                maxValue = _peContexto.AuxilioBeneficiario_MPE.Max(x => x.CODAUXILIOBENEFICIARIO);

            return maxValue + 1;
        }

        /// <summary>
        /// Expects the beneficiary to exist, because the FirstOrDefault result is passed straight
        /// to Remove.
        /// </summary>
        public void EliminarBeneficiario(decimal codBeneficiario)
        {
            var entidad = _peContexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codBeneficiario);

            _peContexto.AuxilioBeneficiario_MPE.Remove(entidad);

            _peContexto.SaveChanges();
        }

        public TipoPrestacionAuxilio_MPE SeleccionarTipoPrestacion(decimal codSubTipoPrestacion)
        {
            // The subtype code is matched against CODTIPOPRESTACION of the type table.
            return _peContexto.TipoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codSubTipoPrestacion);
        }

        /// <summary>
        /// Withdraws a prestación. It marks the auxilio as withdrawn and finished, rejects the
        /// latest process row, and appends a closing row, all in one transaction.
        /// </summary>
        public void Desistir(Desistimiento_M_TO modelo)
        {
            using (IDbContextTransaction transaction = _peContexto.Database.BeginTransaction())
            {
                ActualizarAuxilioDesistido(modelo);

                // The latest row must be picked before the closing row is inserted. Otherwise
                // LastOrDefault would return the new row. Expects at least one process row to
                // exist.
                var procesoPrestacion = SeleccionarProcesosPrestacion(modelo.CodPrestacion).LastOrDefault();

                ActualizarProcesoPrestacion(procesoPrestacion.CODPROCESOPRESTACION, (decimal)EstadoPasoAuxilioEnum_TO.Rechazado.Id);

                InsertarProcesoPrestacionDesistido(modelo.CodPrestacion);

                transaction.Commit();
            }
        }

        /// <summary>
        /// Public, so it can also be called outside Desistir's transaction, where each save stands
        /// alone. Expects an auxilio to exist for the prestación.
        /// </summary>
        public void ActualizarAuxilioDesistido(Desistimiento_M_TO modelo)
        {
            var entidad = SeleccionarAuxilio(modelo.CodPrestacion);

            entidad.CODMOTIVODESISTIMIENTO = modelo.CodMotivoDesistimiento;
            entidad.OBSDESISTIMIENTO = modelo.ObsDesistimiento;
            entidad.CODESTADOPRESTACION = (decimal)EstadoPrestacionAuxilioEnum_TO.Desistida.Id;
            entidad.CODPROCESOPASO = (decimal)ProcesoPasoAuxilioEnum_TO.Finalizado.Id;

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Appends the final history row: step Finalizado, step state Resuelto and prestación state
        /// Desistida, with a new code and the current user.
        /// </summary>
        private void InsertarProcesoPrestacionDesistido(decimal codPrestacion)
        {
            ProcesoPrestacionAuxilio_MPE entidad = new ProcesoPrestacionAuxilio_MPE()
            {
                CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion(),
                CODPRESTACION = codPrestacion,
                CODPROCESOPASO = (decimal)ProcesoPasoAuxilioEnum_TO.Finalizado.Id,
                CODESTADOPASO = (decimal)EstadoPasoAuxilioEnum_TO.Resuelto.Id,
                CODESTADOPRESTACION = (decimal)EstadoPrestacionAuxilioEnum_TO.Desistida.Id,
                FECHACREA = DateTime.Now,
                USUARIOCREA = Motor.Usuario
            };

            _peContexto.ProcesoPrestacionAuxilio_MPE.Add(entidad);

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Joins the pension prestación with its pension type to return the type name and filing
        /// data. Returns null when the prestación has no pension row or its type has no match.
        /// </summary>
        public PrestacionReconocidaXAuxilio_TO CargarPrestacionReconocida(decimal codPrestacion)
        {
            return _peContexto.PrestacionPension_MPE
                .Join(_peContexto.TipoPension_MPE,
                pp => pp.CODTIPOPENSION,
                tp => tp.CODTIPOPENSION,
                (pp, tp) => new { pp, tp })
                 .Where(x => x.pp.CODPRESTACION == codPrestacion)
                 .Select(x => new PrestacionReconocidaXAuxilio_TO()
                 {
                     TipoPrestacion = x.tp.TIPOPENSION,
                     NumRadicado = x.pp.NUMERORADICADO,
                     FechaRadicado = x.pp.FECHARADICADO
                 }).FirstOrDefault();
        }

        public List<AuxilioBeneficiario_MPE> SeleccionarAuxilioBeneficiarioLista(decimal codPrestacion)
        {
            return _peContexto.AuxilioBeneficiario_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public ActoNotifAuxilio_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _peContexto.ActoNotifAuxilio_MPE.FirstOrDefault(x =>
            x.CODPRESTACION == codPrestacion
            && x.CODAUXILIOACTO == codActo);
        }

        /// <summary>
        /// Overwrites the notification and edict fields of the stored notification with modelo's
        /// values. Expects the notification for that prestación and act to exist.
        /// </summary>
        public void ActualizarNotificacionActo(ActoNotifAuxilio_MPE modelo)
        {
            var entidad = _peContexto.ActoNotifAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION && x.CODAUXILIOACTO == modelo.CODAUXILIOACTO);

            entidad.CODACTONOTIFESTADO = modelo.CODACTONOTIFESTADO;
            entidad.FECHANOTIFICACION = modelo.FECHANOTIFICACION;
            entidad.ACTIVAREDICTO = modelo.ACTIVAREDICTO;
            entidad.FECHAFIJACION = modelo.FECHAFIJACION;
            entidad.FECHADESFIJACION = modelo.FECHADESFIJACION;
            entidad.CODPETICION = modelo.CODPETICION;
            entidad.EDICTOORIGINAL = modelo.EDICTOORIGINAL;
            entidad.EDICTOARCHIVO = modelo.EDICTOARCHIVO;
            entidad.EDICTORUTA = modelo.EDICTORUTA;
            entidad.FECHAHORAACEPTATERMINO = modelo.FECHAHORAACEPTATERMINO;

            _peContexto.SaveChanges();
        }

        public List<PrestacionDocAuxilio_MPE> BuscarDocumentos(decimal codPrestacion)
        {
            return _peContexto.PrestacionDocAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public PrestacionDocAuxilio_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _peContexto.PrestacionDocAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        /// <summary>
        /// Removes the document of the given type if present. A missing document is not an error.
        /// </summary>
        public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            var entidad = BuscarDocumento(codPrestacion, codTipoDocumento);

            if (entidad != null)
            {
                _peContexto.PrestacionDocAuxilio_MPE.Remove(entidad);

                _peContexto.SaveChanges();
            }
        }

        public void GuardarDocumento(PrestacionDocAuxilio_MPE modelo)
        {
            _peContexto.PrestacionDocAuxilio_MPE.Add(modelo);

            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Returns only the two key fields of the matching document, so it can tell whether the
        /// document exists. Returns null when it does not.
        /// </summary>
        public AuxilioDocumentoBase_TO CargarObservacionesBase(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _peContexto.PrestacionDocAuxilio_MPE.Where(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento).Select(p => new AuxilioDocumentoBase_TO()
                {
                    CodPrestacion = p.CODPRESTACION,
                    CodTipoDocumento = p.CODTIPODOCUMENTOPRE
                }).FirstOrDefault();
        }

        public List<AuxilioDocumentoObservacion_TO> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _peContexto.PrestacionDocObs_MPE.Where(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento)
                .Select(o => new AuxilioDocumentoObservacion_TO()
                {
                    CodPrestacion = o.CODPRESTACION,
                    CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                    Observaciones = o.OBSERVACIONES,
                    Fecha = o.FECHA,
                    Usuario = o.USUARIO
                })
                .ToList();
        }

        /// <summary>
        /// Removes the criterion row matching prestación, document type, criterion and phase, if
        /// there is one. Other fields of modelo are not used.
        /// </summary>
        public void LimpiarCriterios(PresDocAuxCriterio_MPE modelo)
        {
            var entidad = SeleccionarDocAuxCriterio(modelo.CODPRESTACION, modelo.CODTIPODOCUMENTOPRE, modelo.CODCRITERIODOCUMENTO, modelo.FASE);

            if (entidad != null)
            {
                _peContexto.PresDocAuxCriterio_MPE.Remove(entidad);

                _peContexto.SaveChanges();
            }
        }

        public PresDocAuxCriterio_MPE SeleccionarDocAuxCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _peContexto.PresDocAuxCriterio_MPE.FirstOrDefault(x =>
                x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && x.CODCRITERIODOCUMENTO == codCriterio
                && x.FASE == fase);
        }

        /// <summary>
        /// Returns the next prestación code. In normal mode it is the current maximum or the
        /// configured floor valorRef, whichever is higher, plus one. For example, a maximum of 850
        /// with floor 1000 gives 1001, and a maximum of 1200 gives 1201. When "BuscarEspacionPres"
        /// is "S", the choice is delegated to BuscarEspaciosCodPrestacion.
        /// </summary>
        private decimal ObtenerConsecutivoPrestacion(string cadenaConexion)
        {

            decimal maxValue = 0;
            bool buscarEspacios = Motor.LeerConfiguracion2Ent_TO("BuscarEspacionPres", "N", cadenaConexion) == "S";
            decimal iniEspecios = Convert.ToDecimal(Motor.LeerConfiguracion2Ent_TO("IniBusqEspaciosPresGen", "0", cadenaConexion));
            decimal valorRef = Convert.ToDecimal(Motor.LeerConfiguracion_TO(6305, "1000", cadenaConexion));
            // The floor also applies to an empty table, whose maximum stays 0, so the first code
            // becomes valorRef plus one.
            if (!buscarEspacios)
            {
                if (_peContexto.Prestacion_MPE.Any())
                    maxValue = _peContexto.Prestacion_MPE.Max(x => x.CODPRESTACION);

                maxValue = maxValue >= valorRef ? maxValue : valorRef;
                return maxValue + 1;
            }

            // In gap-search mode, an empty table returns 1 directly, without applying the floor.
            if (!_peContexto.Prestacion_MPE.Any()) return maxValue + 1;

            var codCurCargue = new PrestacionBD_TO(Motor);
            // Loads every existing code into memory and passes the set, with the start point and
            // floor, to the gap search in PrestacionBD_TO.
            HashSet<decimal> codigos = _peContexto.Prestacion_MPE.Select(x => x.CODPRESTACION).ToHashSet();

            decimal espacio = codCurCargue.BuscarEspaciosCodPrestacion(codigos, "PresGeneral", iniEspecios, valorRef, cadenaConexion);

            return espacio;
        }

        /// <summary>
        /// Joins names and surnames with one space and trims the ends. With APELLIDOS null, "ANA"
        /// becomes "ANA". Replace runs once, so a run of three spaces collapses to two. Expects the
        /// employee to exist.
        /// </summary>
        public string ObtenerNombreEmpleado(decimal codEmpleado, string cadenaConexion = "")
        {
            using (var _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var empleado = _contexto.Empleado_MPE.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault();

                return $"{empleado.NOMBRES} {empleado.APELLIDOS}".Trim().Replace("  ", " ");
            }
        }
    }
}
