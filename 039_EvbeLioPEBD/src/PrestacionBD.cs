/*
 * Stores pension benefit requests (prestaciones) and their related rows through one Entity
 * Framework context owned by each PrestacionBD instance, plus one static raw query for configured
 * messages. Most writes call SaveChanges at once, so the multi-step operations
 * (CrearPrestacionPension, Cancelar, TransaccionSiguientePaso, GuardarVencimientoTerminos) open a
 * database transaction first and commit only after every step succeeds; a throw leaves the using
 * block with the transaction uncommitted. New keys are computed in code as the current maximum
 * plus one, either across a whole table or within a parent's scope, and the benefit code can also
 * start from a configured floor or come from a gap search. Helpers that take an optional context
 * fall back to the shared one, which lets Cancelar run the same helpers on a separate short-lived
 * context. Workflow steps are stored as process rows, and the row with the highest process code
 * for a benefit is treated as its current step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
using PrestacionError_MPE = FendaNo.Modelo.PE.TO.PrestacionError_MPE_TO;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using PensionMesada_MPE = EvbeLio.PE.Modelo.PensionMesada_MPE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PreOtroDocumentoItem_M = EvbeLio.PE.Modelo.PreOtroDocumentoItem_M;
using PreOtroDocumento_MPE = EvbeLio.PE.Modelo.PreOtroDocumento_MPE;
using Prestacion_M = EvbeLio.PE.Modelo.Prestacion_M;
namespace EvbeLio.PE.BD
{
	public partial class PrestacionBD : BaseBD
	{
		/// <summary>
		/// Context shared by nearly every member. Entities loaded through it stay tracked, so any
		/// helper's SaveChanges also writes pending edits made earlier on the same instance.
		/// Dispose sets it to null, after which members that use it cannot run.
		/// </summary>
		PEPrestacionContexto _contexto;

		/// <summary>
		/// Holds a transaction opened by IniciarTransaccion for callers whose work spans several
		/// calls. ConfirmarTransaccion and CancelarTransaccion end it and clear it, so either one
		/// needs a prior IniciarTransaccion or it meets a null Transaction.
		/// </summary>
		public DbContextTransaction Transaction { get; set; }

		public PrestacionBD(Motor MotorBD)
			: base(MotorBD)
		{
			// One context per instance, kept until Dispose.
			_contexto = new PEPrestacionContexto(Motor);
		}

		protected override void Dispose(bool disposing)
		{
			// The context is disposed only on explicit disposal; in both cases the reference is
			// dropped before the base class releases its own resources.
			if (disposing)
			{
				_contexto.Dispose();
			}
			_contexto = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates a benefit with its info, pension and first process rows in one transaction and
		/// returns the generated benefit code. Insertar must run first because it assigns
		/// CODPRESTACION, which the three child rows then copy. Each insert saves at once inside
		/// the open transaction, so if a later insert throws, disposing the uncommitted transaction
		/// undoes the earlier rows as well.
		/// </summary>
		public decimal CrearPrestacionPension(Prestacion_MPE prestacion, PrestacionInfo_MPE prestacioninfo, PrestacionPension_MPE prestacionpension, ProcesoPrestacionPension_MPE procesoprestacion)
		{
			using (var transaction = _contexto.Database.BeginTransaction())
			{
				Insertar(prestacion);
				prestacioninfo.CODPRESTACION = prestacion.CODPRESTACION;
				InsertarPrestacionInfo(prestacioninfo);
				prestacionpension.CODPRESTACION = prestacion.CODPRESTACION;
				InsertarPrestacionPension(prestacionpension);
				procesoprestacion.CODPRESTACION = prestacion.CODPRESTACION;
				InsertarProcesoPrestacion(procesoprestacion);
				transaction.Commit();
				return prestacion.CODPRESTACION;
			}
		}

		/// <summary>
		/// Runs Actualizar inside its own transaction on the shared context.
		/// </summary>
		public void ActualizarPrestacion(Prestacion_MPE modelo)
		{
			using (var transaction = _contexto.Database.BeginTransaction())
			{
				Actualizar(modelo);
				transaction.Commit();
			}
		}

		/// <summary>
		/// The optional contexto lets a caller that works in another context's transaction, as
		/// Cancelar does, read and track the row in that context; when omitted, the shared context
		/// is used. Returns null when no benefit has the code.
		/// </summary>
		public Prestacion_MPE Seleccionar(decimal codPrestacion, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;

			return contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
		}

		/// <summary>
		/// Same context fallback as Seleccionar; returns null when the benefit has no pension row.
		/// </summary>
		public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;

			return contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
		}

		/// <summary>
		/// Same context fallback; returns null when the benefit has no info row.
		/// </summary>
		public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codprestacion, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;

			return contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codprestacion);
		}

		/// <summary>
		/// Returns every benefit of the employee, or an empty list when there are none.
		/// </summary>
		public List<Prestacion_MPE> SeleccionarXEmpleado(decimal codEmpleado)
		{
			return _contexto.Prestacion_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
		}

		/// <summary>
		/// Computes the next CODPRESTACION in one of two modes chosen by configuration. Without the
		/// gap search it takes the table maximum, raises it to the floor read from setting 6305
		/// (default 1000) and adds one: an empty table gives 0, raised to 1000, so 1001; a maximum
		/// of 200 also gives 1001; a maximum of 1500 gives 1501. With the gap search, an empty
		/// table returns 1 and any other case is delegated to PrestacionEconomicaBD.
		/// </summary>
		public decimal ObtenerConsecutivo()
		{
			var resultado = default(decimal);
			// Only the exact string S turns on the gap search; the default N or any other value
			// keeps maximum plus one.
			var porEspacios = Motor.LeerConfiguracion2("BuscarEspacionPres", "N") == "S";
			// Both numeric settings go through Convert.ToDecimal, so a non-numeric configured
			// value throws FormatException here, before any query runs.
			var iniBusc = Convert.ToDecimal(Motor.LeerConfiguracion2("IniBusqEspaciosPresGen", "0"));
			var incrementarABarrer = Convert.ToDecimal(Motor.LeerConfiguracion(6305, "1000"));

			if (porEspacios == false) {
				// Any is checked first because Max over an empty non-nullable column throws in
				// LINQ to Entities.
				if (_contexto.Prestacion_MPE.Any())
					resultado = _contexto.Prestacion_MPE.Max(x => x.CODPRESTACION);
				
				resultado = resultado >= incrementarABarrer ? resultado : incrementarABarrer;

				return resultado + decimal.One;
			}
			
            // In gap mode the floor is not applied to an empty table: resultado is still zero
            // here, so the result is 1.
            if (!_contexto.Prestacion_MPE.Any())
                return resultado + decimal.One;
            
            var lstPresExistentes = new PrestacionEconomicaBD(Motor);

            // Both code sets are loaded fully into memory and passed, with the start value iniBusc
            // and the step from setting 6305, to the gap search, whose result is returned
            // unchanged.
            var setRetirosActivos = _contexto.Prestacion_MPE.Select(x => x.CODPRESTACION).ToHashSet();
            var setRetirosAndProcPens = _contexto.ProcesoPrestacionPension_MPE.Select(x => x.CODPRESTACION).ToHashSet();
            var consecutivo = lstPresExistentes.BuscarEspaciosCodPrestacion(setRetirosActivos, "PresGeneral", iniBusc, incrementarABarrer, setRetirosAndProcPens);
            return consecutivo;
		}

		/// <summary>
		/// Stores a pension row whose CODPRESTACION the caller has already set, as
		/// CrearPrestacionPension does; no key is generated here and the row is saved at once.
		/// </summary>
		public void InsertarPrestacionPension(PrestacionPension_MPE modelo, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;
			
			contexto.PrestacionPension_MPE.Add(modelo);
			contexto.SaveChanges();
		}

		/// <summary>
		/// As with InsertarPrestacionPension, the caller supplies CODPRESTACION and the row is
		/// saved immediately.
		/// </summary>
		public void InsertarPrestacionInfo(PrestacionInfo_MPE modelo, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;

			contexto.PrestacionInfo_MPE.Add(modelo);
			contexto.SaveChanges();
		}

		public void Insertar(Prestacion_MPE modelo)
		{
			// Any CODPRESTACION already on the model is overwritten, so the caller reads the
			// assigned code back from the model after the call.
			modelo.CODPRESTACION = ObtenerConsecutivo();
			_contexto.Prestacion_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		public void Actualizar(Prestacion_MPE modelo)
		{
			var actualizar = Seleccionar(modelo.CODPRESTACION);

			_contexto.SaveChanges();
		}

		/// <summary>
		/// Copies only the document type and number onto the tracked info row of the given context
		/// and saves there; contexto is required here and the info row must exist.
		/// </summary>
		public void ActualizarPrestacionInfo(PrestacionInfo_MPE modelo, PEPrestacionContexto contexto)
		{
			var actualizar = SeleccionarPrestacionInfo(modelo.CODPRESTACION, contexto);
			actualizar.CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO;
			actualizar.NUMDOCUMENTO = modelo.NUMDOCUMENTO;
			contexto.SaveChanges();
		}

		public void ActualizarEstado(PEPrestacionContexto contexto, decimal codPrestacion, decimal codEstado)
		{
			var actualizar = Seleccionar(codPrestacion, contexto);

			contexto.SaveChanges();
		}

		/// <summary>
		/// Copies the filing number, filing date and assigned user onto the tracked pension row,
		/// saves, then upserts the assignment row with code 2 for that user, stamped with the
		/// session user as assigner. Inside TransaccionSiguientePaso this runs after
		/// usuarioSustanciacion has been written to the same assignment, so the model's
		/// USUARIOASIGNADO is the value that remains.
		/// </summary>
		public void ActualizarRadicadoYAsignacion(PrestacionPension_MPE prestacionPension)
		{
			var actualizar = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);
			actualizar.NUMERORADICADO = prestacionPension.NUMERORADICADO;
			actualizar.FECHARADICADO = prestacionPension.FECHARADICADO;
			actualizar.USUARIOASIGNADO = prestacionPension.USUARIOASIGNADO;

			_contexto.SaveChanges();

			GuardarPensionAsignacionDte
			( prestacionPension.CODPRESTACION
			, 2m
			, prestacionPension.USUARIOASIGNADO
			, Motor.Certificado.Usuario
			);
		}

		/// <summary>
		/// Sets the pension state from the model and stamps FECHAESTADO with the local clock; other
		/// fields keep their stored values.
		/// </summary>
		public void ActualizarEstadoPrestacionPension(PrestacionPension_MPE prestacionPension)
		{
			var actualizar = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);
			actualizar.CODESTADOPRESTACIONPENSION = prestacionPension.CODESTADOPRESTACIONPENSION;
			actualizar.FECHAESTADO = DateTime.Now;
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Changes only the pension type and subtype, in the caller's context when one is given.
		/// </summary>
		public void ActualizarTipoPensionPrestacion(PrestacionPension_MPE prestacionPension, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;

			var pension = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION, contexto);

			pension.CODTIPOPENSION = prestacionPension.CODTIPOPENSION;
			pension.CODSUBTIPOPENSION = prestacionPension.CODSUBTIPOPENSION;

			contexto.SaveChanges();
		}

		/// <summary>
		/// Copies the request fields of this case onto the tracked pension row and writes them in
		/// one SaveChanges. Values are copied even when null, so the caller must send a fully
		/// populated model or stored data is cleared.
		/// </summary>
		public void ActualizarSolicitudDocenteActivo(PrestacionPension_MPE prestacionPension, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;

			var pension = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION, contexto);

			pension.CODTIPOPENSION = prestacionPension.CODTIPOPENSION;
			pension.CODSUBTIPOPENSION = prestacionPension.CODSUBTIPOPENSION;
			pension.CODTIPOPENSIONINICIAL = prestacionPension.CODTIPOPENSIONINICIAL;
			pension.FECHASOLICITUD = prestacionPension.FECHASOLICITUD;
			pension.NUMCUENTA = prestacionPension.NUMCUENTA;
			pension.CODCUENTATIPO = prestacionPension.CODCUENTATIPO;
			pension.CODBANCO = prestacionPension.CODBANCO;
			pension.EMAILALTERNO = prestacionPension.EMAILALTERNO;
			pension.ESCUOTAPARTE = prestacionPension.ESCUOTAPARTE;
			pension.FECHASTATUS = prestacionPension.FECHASTATUS;
			pension.FECHACORTE = prestacionPension.FECHASTATUS;
			pension.FECHAEFECTIVIDAD = prestacionPension.FECHAEFECTIVIDAD;
			pension.FECHAPRESCRIPCION = prestacionPension.FECHAPRESCRIPCION;
			pension.SEMANASCOTIZADAS = prestacionPension.SEMANASCOTIZADAS;
			pension.DIASAUS = prestacionPension.DIASAUS;
			pension.DIASCOTIZADOS = prestacionPension.DIASCOTIZADOS;
			pension.DIASAUSTOTAL = prestacionPension.DIASAUSTOTAL;
			pension.ESTIPOPENSIONDESCONOCIDO = prestacionPension.ESTIPOPENSIONDESCONOCIDO;
			pension.CODTIPOPENSIONELEGIDAEMP = prestacionPension.CODTIPOPENSIONELEGIDAEMP;
			pension.CODTIPOPENSIONORIGINAL = prestacionPension.CODTIPOPENSIONORIGINAL;
			pension.TIPOPENSIONELEGIDAOBS = prestacionPension.TIPOPENSIONELEGIDAOBS;
			pension.DIASCETIL = prestacionPension.DIASCETIL;

			contexto.SaveChanges();
		}

		/// <summary>
		/// Same copy pattern for the invalidity case, adding the disability fields (dictamen and
		/// structuring dates, capacity and deficiency percentages, motive) and the recognized
		/// pension identifiers; this one always uses the shared context.
		/// </summary>
		public void ActualizarSolicitudDocenteInvalidez(PrestacionPension_MPE prestacionPension)
		{
			var actualizar = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);

			actualizar.CODTIPOPENSION = prestacionPension.CODTIPOPENSION;
			actualizar.CODSUBTIPOPENSION = prestacionPension.CODSUBTIPOPENSION;
			actualizar.CODTIPOPENSIONINICIAL = prestacionPension.CODTIPOPENSIONINICIAL;
			actualizar.FECHASOLICITUD = prestacionPension.FECHASOLICITUD;
			actualizar.NUMCUENTA = prestacionPension.NUMCUENTA;
			actualizar.CODCUENTATIPO = prestacionPension.CODCUENTATIPO;
			actualizar.CODBANCO = prestacionPension.CODBANCO;
			actualizar.EMAILALTERNO = prestacionPension.EMAILALTERNO;
			actualizar.FECHADICTAMEN = prestacionPension.FECHADICTAMEN;
			actualizar.FECHAESTRUCTURACION = prestacionPension.FECHAESTRUCTURACION;
			actualizar.PORCENTAJECAPACIDADLABORAL = prestacionPension.PORCENTAJECAPACIDADLABORAL;
			actualizar.PORCENTAJEDEFICIENCIA = prestacionPension.PORCENTAJEDEFICIENCIA;
			actualizar.CODMOTIVOINVALIDEZ = prestacionPension.CODMOTIVOINVALIDEZ;
			actualizar.FECHASTATUS = prestacionPension.FECHASTATUS;
			actualizar.FECHACORTE = prestacionPension.FECHASTATUS;
			actualizar.FECHAEFECTIVIDAD = prestacionPension.FECHAEFECTIVIDAD;
			actualizar.FECHAPRESCRIPCION = prestacionPension.FECHAPRESCRIPCION;
			actualizar.SEMANASCOTIZADAS = prestacionPension.SEMANASCOTIZADAS;
			actualizar.DIASAUS = prestacionPension.DIASAUS;
			actualizar.DIASCOTIZADOS = prestacionPension.DIASCOTIZADOS;
			actualizar.DIASAUSTOTAL = prestacionPension.DIASAUSTOTAL;
			actualizar.ESTIPOPENSIONDESCONOCIDO = prestacionPension.ESTIPOPENSIONDESCONOCIDO;
			actualizar.CODTIPOPENSIONELEGIDAEMP = prestacionPension.CODTIPOPENSIONELEGIDAEMP;
			actualizar.CODTIPOPENSIONORIGINAL = prestacionPension.CODTIPOPENSIONORIGINAL;
			actualizar.TIPOPENSIONELEGIDAOBS = prestacionPension.TIPOPENSIONELEGIDAOBS;
			actualizar.DIASCETIL = prestacionPension.DIASCETIL;
			actualizar.CODTIPOPENSIONINICIAL = prestacionPension.CODTIPOPENSIONINICIAL;
			actualizar.CODIDENTIFICADORRECONOCIDA = prestacionPension.CODIDENTIFICADORRECONOCIDA;
			actualizar.CODTIPOPENSIONRECONOCIDA = prestacionPension.CODTIPOPENSIONRECONOCIDA;

			_contexto.SaveChanges();
		}

		/// <summary>
		/// Same copy pattern for the deceased case, with the death date and the fields about a
		/// pension from another fund.
		/// </summary>
		public void ActualizarSolicitudDocenteFallecido(PrestacionPension_MPE prestacionPension, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;
			
			var actualizar = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);

			actualizar.CODTIPOPENSION = prestacionPension.CODTIPOPENSION;
			actualizar.CODSUBTIPOPENSION = prestacionPension.CODSUBTIPOPENSION;
			actualizar.CODTIPOPENSIONINICIAL = prestacionPension.CODTIPOPENSIONINICIAL;
			actualizar.FECHASOLICITUD = prestacionPension.FECHASOLICITUD;
			actualizar.FECHADECESO = prestacionPension.FECHADECESO;
			actualizar.ACTIVOFECHADECESO = prestacionPension.ACTIVOFECHADECESO;
			actualizar.PENSIONOTRAENTIDAD = prestacionPension.PENSIONOTRAENTIDAD;
			actualizar.CODFONDOOTRAPENSION = prestacionPension.CODFONDOOTRAPENSION;
			actualizar.FECHAOTRAPENSION = prestacionPension.FECHAOTRAPENSION;
			actualizar.ESCUOTAPARTE = prestacionPension.ESCUOTAPARTE;
			actualizar.FECHASTATUS = prestacionPension.FECHASTATUS;
			actualizar.FECHACORTE = prestacionPension.FECHASTATUS;
			actualizar.FECHAEFECTIVIDAD = prestacionPension.FECHAEFECTIVIDAD;
			actualizar.FECHAPRESCRIPCION = prestacionPension.FECHAPRESCRIPCION;
			actualizar.SEMANASCOTIZADAS = prestacionPension.SEMANASCOTIZADAS;
			actualizar.DIASAUS = prestacionPension.DIASAUS;
			actualizar.DIASCOTIZADOS = prestacionPension.DIASCOTIZADOS;
			actualizar.DIASAUSTOTAL = prestacionPension.DIASAUSTOTAL;
			actualizar.ESTIPOPENSIONDESCONOCIDO = prestacionPension.ESTIPOPENSIONDESCONOCIDO;
			actualizar.CODTIPOPENSIONELEGIDAEMP = prestacionPension.CODTIPOPENSIONELEGIDAEMP;
			actualizar.CODTIPOPENSIONORIGINAL = prestacionPension.CODTIPOPENSIONORIGINAL;
			actualizar.TIPOPENSIONELEGIDAOBS = prestacionPension.TIPOPENSIONELEGIDAOBS;
			actualizar.DIASCETIL = prestacionPension.DIASCETIL;

			contexto.SaveChanges();
		}

		/// <summary>
		/// Cancels a benefit in a fresh context and transaction of its own, apart from the shared
		/// one, passing state 29 to the benefit and to its newest process row. The newest row is
		/// the one with the highest CODPROCESOPRESTACIONPENSION, and the benefit must have at least
		/// one process row for the second update to find it. Both the transaction and the context
		/// are disposed when the block ends.
		/// </summary>
		public void Cancelar(decimal codPrestacion)
		{
			using (var contexto = new PEPrestacionContexto(Motor))
			using (var transaction = contexto.Database.BeginTransaction())
			{
				ActualizarEstado(contexto, codPrestacion, 29m);
				var procesoprestacion = contexto.ProcesoPrestacionPension_MPE
					.Where(x => x.CODPRESTACION == codPrestacion)
					.OrderByDescending(x => x.CODPROCESOPRESTACIONPENSION)
					.FirstOrDefault();
				ActualizarEstadoProcesoPrestacionPension(procesoprestacion.CODPROCESOPRESTACIONPENSION, 29m, contexto);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Looks a process row up by its own code, not by benefit; returns null when absent.
		/// </summary>
		public ProcesoPrestacionPension_MPE SeleccionarProcesoPrestacion(decimal codProcesoPrestacion, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;

			return contexto.ProcesoPrestacionPension_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacion);
		}

		/// <summary>
		/// The process code is global, not per benefit: the table maximum plus one, or 1 when
		/// empty. With a maximum of 57 the next row gets 58 whichever benefit it belongs to.
		/// </summary>
		public decimal ObtenerConsecutivoProcesoPrestacionPension()
		{
			var consecutivo = default(decimal);

			if (_contexto.ProcesoPrestacionPension_MPE.Any())
				consecutivo = _contexto.ProcesoPrestacionPension_MPE.Max(x => x.CODPROCESOPRESTACIONPENSION);

			return consecutivo + decimal.One;
		}

		/// <summary>
		/// Assigns the code, the current local time and the session user before adding, overwriting
		/// any such values on the model, and saves at once. TransaccionSiguientePaso relies on the
		/// assigned code being written back to this model when it links an act to the new step.
		/// </summary>
		public void InsertarProcesoPrestacion(ProcesoPrestacionPension_MPE procesoprestacion)
		{
			procesoprestacion.CODPROCESOPRESTACIONPENSION = ObtenerConsecutivoProcesoPrestacionPension();
			procesoprestacion.FECHA = DateTime.Now;
			procesoprestacion.USUARIO = Motor.Certificado.Usuario;
			_contexto.ProcesoPrestacionPension_MPE.Add(procesoprestacion);
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Sets the step state of a process row and stamps the modifying date and user; the row
		/// must exist.
		/// </summary>
		public void ActualizarEstadoProcesoPrestacionPension(decimal codProcesoPrestacion, decimal codEstadoPaso, PEPrestacionContexto contexto = null)
		{
			if (contexto == null)
				contexto = _contexto;

			var actualizar = SeleccionarProcesoPrestacion(codProcesoPrestacion, contexto);
			actualizar.CODESTADOPASO = codEstadoPaso;
			actualizar.FECHAMODIFICACION = DateTime.Now;
			actualizar.USUARIOMODIFICACION = Motor.Certificado.Usuario;
			contexto.SaveChanges();
		}

		/// <summary>
		/// Same effect as ActualizarEstadoProcesoPrestacionPension, but always on the shared
		/// context and with its own query.
		/// </summary>
		public void ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
		{
			var actualizar = _contexto.ProcesoPrestacionPension_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacion);
			actualizar.CODESTADOPASO = codEstadoPaso;
			actualizar.FECHAMODIFICACION = DateTime.Now;
			actualizar.USUARIOMODIFICACION = Motor.Certificado.Usuario;
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Advances a benefit one workflow step inside a single transaction on the shared context.
		/// Each optional part runs only when its flag or argument is set, in this order:
		/// assignments 1 and 2, the request updates, type, filing, criteria cleanup, benefit state,
		/// closing the current step, opening the new one, assignment 3, observation, substitution,
		/// notification, act link and payment data. Every helper saves at once, so a throw midway
		/// leaves all earlier writes uncommitted and they are undone when the transaction is
		/// disposed.
		/// </summary>
		public void TransaccionSiguientePaso(PrestacionPension_MPE prestacionPension, decimal codProcesoPrestacionPension,
			decimal codEstadoPaso, ProcesoPrestacionPension_MPE procesoPrestacionNuevo, bool actualizarEstadoPrestacion = true,
			bool actualizarDocenteActivo = false, bool actualizarDocenteFallecido = false, bool actualizarDocenteInvalidez = false,
			bool actualizarTipoPension = false, bool actualizarRadicadoYAsignacion = false, string usuarioDocumentos = null, string usuarioSustanciacion = null,
			string usuarioGALBEDEX = null, string observacion = null, PensionSustitucion_MPE pensionSustitucion = null, bool insertarNotificacion = false,
			decimal? codActo = default(decimal?), bool asociarActoYProceso = false, PensionMesada_MPE pensionMesada = null)
		{
			using (var transaction = _contexto.Database.BeginTransaction())
			{
				if (!string.IsNullOrWhiteSpace(usuarioDocumentos))
					GuardarPensionAsignacionDte(prestacionPension.CODPRESTACION, decimal.One, usuarioDocumentos, Motor.Certificado.Usuario);

				if (!string.IsNullOrWhiteSpace(usuarioSustanciacion))
					GuardarPensionAsignacionDte(prestacionPension.CODPRESTACION, 2m, usuarioSustanciacion, Motor.Certificado.Usuario);

				if (actualizarDocenteActivo)
					ActualizarSolicitudDocenteActivo(prestacionPension);

				if (actualizarDocenteFallecido)
					ActualizarSolicitudDocenteFallecido(prestacionPension);

				if (actualizarDocenteInvalidez)
					ActualizarSolicitudDocenteInvalidez(prestacionPension);

				if (actualizarTipoPension)
					ActualizarTipoPensionPrestacion(prestacionPension);

				// The filing update needs the flag plus a non-blank number, a filing date and a
				// non-blank assigned user; if any is missing the step goes on without it.
				if (actualizarRadicadoYAsignacion && !string.IsNullOrWhiteSpace(prestacionPension.NUMERORADICADO)
					&& prestacionPension.FECHARADICADO.HasValue && !string.IsNullOrWhiteSpace(prestacionPension.USUARIOASIGNADO))
					ActualizarRadicadoYAsignacion(prestacionPension);

				// Runs before ActualizarEstadoPrestacionPension so that the stored state is still
				// the previous one when the cleanup compares it with the new state. In the other
				// order a move from 2 to 3 would look like 3 to 3, and the old phase-2 evaluations
				// would be kept.
				ActualizarCriterioXCodPrestacion(prestacionPension.CODPRESTACION, prestacionPension.CODESTADOPRESTACIONPENSION);

				// A state of zero or less means no state change is requested, and the stored state
				// and FECHAESTADO stay as they are.
				if (actualizarEstadoPrestacion && prestacionPension.CODESTADOPRESTACIONPENSION > decimal.Zero)
					ActualizarEstadoPrestacionPension(prestacionPension);

				// The current step is always closed with codEstadoPaso, before any new step is
				// inserted.
				ActualizarEstadoProcesoPrestacionPension(codProcesoPrestacionPension, codEstadoPaso);

				if (procesoPrestacionNuevo != null)
					InsertarProcesoPrestacion(procesoPrestacionNuevo);

				if (!string.IsNullOrWhiteSpace(usuarioGALBEDEX))
					GuardarPensionAsignacionDte(prestacionPension.CODPRESTACION, 3m, usuarioGALBEDEX, Motor.Certificado.Usuario);

				// Observations written here are always marked with S for mostrarAEmpleado.
				if (!string.IsNullOrWhiteSpace(observacion))
					InsertarObservacion(prestacionPension.CODPRESTACION, observacion, "S");

				if (pensionSustitucion != null)
					GuardarPensionSustitucion(pensionSustitucion);

				// A notification is created only when both the flag and an act code are given.
				if (insertarNotificacion && codActo.HasValue)
					InsertarNotificacionActo(prestacionPension.CODPRESTACION, codActo.Value);

				// The new process row received its code from InsertarProcesoPrestacion above, so
				// the act is linked to the step opened in this same call; without a new step no
				// link is made.
				if (asociarActoYProceso && codActo.HasValue && procesoPrestacionNuevo?.CODPROCESOPRESTACIONPENSION != null)
					AsociarActoYProceso(prestacionPension.CODPRESTACION, codActo.Value, procesoPrestacionNuevo.CODPROCESOPRESTACIONPENSION);

				if (pensionMesada != null)
					GuardarPensionMesada(pensionMesada);
				
				transaction.Commit();
			}
		}

		/// <summary>
		/// Maps the stored pension state to a phase: states 1, 2 and 4 give 1, states 3 and 5 give
		/// 2, anything else gives 0; for example state 4 returns 1. The pension row must exist,
		/// since its state is read without a null check.
		/// </summary>
		public decimal ObtenerFasePension(decimal codPrestacion)
		{
			var codEstadoPension = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACIONPENSION;

			if (codEstadoPension == decimal.One
				|| codEstadoPension == 2m
				|| codEstadoPension == 4m)
				return decimal.One;
			else if (codEstadoPension == 3m
				|| codEstadoPension == 5m)
				return 2m;
			else
				return decimal.Zero;
		}

		/// <summary>
		/// Cuando la prestación pasa de validación de documentos (estados 1, 2 y 4, fase 1) a sustanciación
		/// (estado 3), se borran las evaluaciones de criterios de la fase de sustanciación (2), que se evalúa de nuevo.
		/// Se llama antes de guardar el nuevo estado, mientras la prestación guarda aún el anterior; una prestación
		/// que vuelve de una devolución de sustanciación conserva sus evaluaciones.
		/// </summary>
		public void ActualizarCriterioXCodPrestacion(decimal codPrestacion, decimal codEstadoPrestacion)
		{
			var prestacion = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
			if (prestacion == null || codEstadoPrestacion != 3m) return;
			decimal anterior = prestacion.CODESTADOPRESTACIONPENSION;
			// For example a stored 2 with a new 3 deletes the benefit's phase-2 criteria rows,
			// while a stored 5 with a new 3 returns without deleting.
			if (anterior != 1m && anterior != 2m && anterior != 4m) return;
			// RemoveRange marks every matching row and the single SaveChanges deletes them
			// together; rows of other phases are left untouched.
			_contexto.PresDocPenCriterio_MPE.RemoveRange(_contexto.PresDocPenCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.FASE == 2m));
			_contexto.SaveChanges();
		}

		public AliasNumeroDet_MH SeleccionarAlias(string codAliasNumero, string codEntrada)
		{
			// Both keys must match; returns null when there is no such entry.
			return _contexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
		}

		public List<AliasNumeroDet_MH> SeleccionarAliasLista(string codAliasNumero)
		{
			return _contexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();
		}

		public void IniciarTransaccion()
		{
			// While it is open, helpers that save on the shared context run inside it until it is
			// confirmed or cancelled.
			Transaction = _contexto.Database.BeginTransaction();
		}

		public void ConfirmarTransaccion()
		{
			// Commits, then disposes and clears the property so that a later IniciarTransaccion
			// can open a new one.
			Transaction.Commit();
			Transaction.Dispose();
			Transaction = null;
		}

		public void CancelarTransaccion()
		{
			// Rolls back every save made on the shared context since IniciarTransaccion, then
			// disposes and clears the property.
			Transaction.Rollback();
			Transaction.Dispose();
			Transaction = null;
		}

		public RegimenPension_MPE SeleccionarRegimenPension(decimal codRegimenPensiones)
		{
			// Returns null when the regime code is unknown.
			return _contexto.RegimenPension_MPE.FirstOrDefault(x => x.CODREGIMENPENSIONES == codRegimenPensiones);
		}

		public void InsertarPrestacionError(PrestacionError_MPE modelo)
		{
			// The error row gets the global maximum CODPRESTACIONERROR plus one, or 1 on an empty
			// table; the pre-increment both raises the local and assigns it, so a maximum of 41
			// yields 42.
			var mayorCodPrestacionError = default(decimal);

			if (_contexto.PrestacionError_MPE.Any())
				mayorCodPrestacionError = _contexto.PrestacionError_MPE.Max(x => x.CODPRESTACIONERROR);

			modelo.CODPRESTACIONERROR = ++mayorCodPrestacionError;
			_contexto.PrestacionError_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Records an expiry of terms in one transaction. It updates the pension state from the
		/// model, closes the benefit's current step with codEstadoPaso, opens a new step of type
		/// codProcesoPaso that carries the same step state and the model's pension state, and
		/// optionally upserts assignment 2. The current step must be looked up before the insert,
		/// because afterwards the newest row would be the new step itself.
		/// </summary>
		public void GuardarVencimientoTerminos(PrestacionPension_MPE modelo, decimal codEstadoPaso,
			decimal codProcesoPaso, string usuarioAsigna = null)
		{
			using (var transaction = _contexto.Database.BeginTransaction())
			{
				ActualizarEstadoPrestacionPension(modelo);
				var codprocesoprestacion = ObtenerActualCodProcesoPrestacion(modelo.CODPRESTACION);
				ActualizarProcesoPrestacion(codprocesoprestacion, codEstadoPaso);
				InsertarProcesoPrestacion(modelo.CODPRESTACION, codProcesoPaso, codEstadoPaso, modelo.CODESTADOPRESTACIONPENSION);

				if (!string.IsNullOrWhiteSpace(usuarioAsigna))
					GuardarPensionAsignacionDte(modelo.CODPRESTACION, 2m, usuarioAsigna, Motor.Certificado.Usuario);
				
				transaction.Commit();
			}
		}

		/// <summary>
		/// Builds a process row from its parts with a fresh global code, the current time and the
		/// session user, and saves it.
		/// </summary>
		void InsertarProcesoPrestacion(decimal codPrestacion, decimal CodProcesoPaso, decimal CodEstadoPaso, decimal CodEstadoPrestacion)
		{
			var procesoprestacion = new ProcesoPrestacionPension_MPE()
			{
				CODPROCESOPRESTACIONPENSION = ObtenerConsecutivoProcesoPrestacionPension(),
				CODPRESTACION = codPrestacion,
				CODPROCESOPASOPENSION = CodProcesoPaso,
				CODESTADOPASO = CodEstadoPaso,
				FECHA = DateTime.Now,
				USUARIO = Motor.Certificado.Usuario,
				CODESTADOPRESTACIONPENSION = CodEstadoPrestacion
			};

			_contexto.ProcesoPrestacionPension_MPE.Add(procesoprestacion);
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Newest process code of the benefit. The benefit must have at least one process row,
		/// since Max over an empty set of this non-nullable column throws.
		/// </summary>
		decimal ObtenerActualCodProcesoPrestacion(decimal codPrestacion)
		{
			return _contexto.ProcesoPrestacionPension_MPE
				.Where(x => x.CODPRESTACION == codPrestacion)
				.Max(x => x.CODPROCESOPRESTACIONPENSION);
		}

		/// <summary>
		/// Upserts the assignment row keyed by benefit and assignment code: an existing row gets
		/// the new user, assigner and time, otherwise a row is inserted. The assignment codes used
		/// in this class are 1, 2 and 3.
		/// </summary>
		public void GuardarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
		{
			var pensionasignacion = _contexto.PensionAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
			
			if (pensionasignacion != null)
				ActualizarPensionAsignacionDte(codPrestacion, codPensionAsignacion, usuario, usuarioAsigna);
			else
				InsertarPensionAsignacionDte(codPrestacion, codPensionAsignacion, usuario, usuarioAsigna);
		}

		public void InsertarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
		{
			var modelo = new PensionAsignacionDet_MPE()
			{
				CODPRESTACION = codPrestacion,
				CODPENSIONASIGNACION = codPensionAsignacion,
				USUARIO = usuario,
				FECHA = DateTime.Now,
				USUARIOASIGNA = usuarioAsigna
			};

			_contexto.PensionAsignacionDet_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Looks the row up again instead of reusing the caller's lookup; the row must exist, which
		/// GuardarPensionAsignacionDte checks before calling.
		/// </summary>
		public void ActualizarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
		{
			var pensionasignacion = _contexto.PensionAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
			pensionasignacion.FECHA = DateTime.Now;
			pensionasignacion.USUARIO = usuario;
			pensionasignacion.USUARIOASIGNA = usuarioAsigna;
			_contexto.SaveChanges();
		}

		/// <summary>
		/// The observation gets the global maximum CODPRESTACIONOBS plus one and is stamped with
		/// the session user and time; mostrarAEmpleado is stored as given, null by default.
		/// </summary>
		public void InsertarObservacion(decimal codPrestacion, string observacion, string mostrarAEmpleado = null)
		{
			var codPrestacionObs = default(decimal);
			
			if (_contexto.PrestacionObs_MPE.Any())
				codPrestacionObs = _contexto.PrestacionObs_MPE.Max(x => x.CODPRESTACIONOBS);

			var modelo = new PrestacionObs_MPE()
			{
				CODPRESTACIONOBS = ++codPrestacionObs,
				CODPRESTACION = codPrestacion,
				OBSERVACION = observacion,
				USUARIO = Motor.Certificado.Usuario,
				FECHA = DateTime.Now,
				MOSTRARAEMPLEADO = mostrarAEmpleado
			};

			_contexto.PrestacionObs_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		public List<PrestacionObs_MPE> SeleccionarObservacionLista(decimal codPrestacion)
		{
			// No ordering is applied, so the list comes back in the order the database returns it.
			return _contexto.PrestacionObs_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
		}

		/// <summary>
		/// Loads the full entity list through a separate PrestacionEconomicaBD, disposed
		/// afterwards, and filters it in memory by the certificate's entity code. When nothing
		/// matches it throws ApplicationException instead of returning null.
		/// </summary>
		public Entidad_MH ObtenerEntidadActual()
		{
			using (var lstPresEcoDB = new PrestacionEconomicaBD(Motor))
			{
				var listado = lstPresEcoDB.SeleccionarEntidadListaTodos();
				var modelo = listado.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
				if (modelo == null)
					throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
				return modelo;
			}
		}

		public PrestacionEmpleado_MPE SeleccionarPrestacionEmpleado(decimal codEmpleado, string tipoProceso)
		{
			// Returns null when the employee has no row for that process type.
			return _contexto.PrestacionEmpleado_MPE.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado && x.TIPOPROCESO == tipoProceso);
		}

		public DateTime? ObtenerFechaPosesion(decimal codEmpleado)
		{
			// Takes the employee's link row with the latest company entry date and returns its
			// possession date, which may itself be null; the employee must have at least one link
			// row.
			return _contexto.Vinculacion_MPP.OrderByDescending(x => x.FECHAINGRESOEMPRESA).FirstOrDefault(x => x.CODEMPLEADO == codEmpleado).POSESIONFECHA;
		}

		/// <summary>
		/// Upserts the substitution data keyed only by CODPRESTACION, so through this path a
		/// benefit holds at most one such row.
		/// </summary>
		public void GuardarPensionSustitucion(PensionSustitucion_MPE modelo)
		{
			var buscar = _contexto.PensionSustitucion_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

			if (buscar != null)
				ActualizarPensionSustitucion(modelo);
			else
				InsertarPensionSustitucion(modelo);
		}

		public void ActualizarPensionSustitucion(PensionSustitucion_MPE modelo)
		{
			// Copies each data field onto the tracked row; CODPRESTACION is the lookup key and is
			// not changed.
			var aActualizar = _contexto.PensionSustitucion_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);
			aActualizar.NUMVINCULACION = modelo.NUMVINCULACION;
			aActualizar.CODVINCULACIONTIPO = modelo.CODVINCULACIONTIPO;
			aActualizar.VINCULACIONTIPO = modelo.VINCULACIONTIPO;
			aActualizar.CODTIPOPRESTACION = modelo.CODTIPOPRESTACION;
			aActualizar.TIPOPRESTACION = modelo.TIPOPRESTACION;
			aActualizar.NUMERORESOLUCION = modelo.NUMERORESOLUCION;
			aActualizar.FECHARESOLUCION = modelo.FECHARESOLUCION;
			aActualizar.IDENTIFICADOR = modelo.IDENTIFICADOR;
			_contexto.SaveChanges();
		}

		public void InsertarPensionSustitucion(PensionSustitucion_MPE modelo)
		{
			// A new instance with the copied fields is added instead of the caller's object, so
			// the caller's model is not tracked by the context.
			var insert = new PensionSustitucion_MPE
			{
				CODPRESTACION = modelo.CODPRESTACION,
				NUMVINCULACION = modelo.NUMVINCULACION,
				CODVINCULACIONTIPO = modelo.CODVINCULACIONTIPO,
				VINCULACIONTIPO = modelo.VINCULACIONTIPO,
				CODTIPOPRESTACION = modelo.CODTIPOPRESTACION,
				TIPOPRESTACION = modelo.TIPOPRESTACION,
				NUMERORESOLUCION = modelo.NUMERORESOLUCION,
				FECHARESOLUCION = modelo.FECHARESOLUCION,
				IDENTIFICADOR = modelo.IDENTIFICADOR
			};
			_contexto.PensionSustitucion_MPE.Add(insert);
			_contexto.SaveChanges();
		}

		public void GuardarPensionMesada(PensionMesada_MPE modelo)
		{
			// Same upsert as GuardarPensionSustitucion, keyed by CODPRESTACION, storing
			// FECHASTATUS and FECHAEFECTIVIDAD as well.
			var buscar = _contexto.PensionMesada_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

			if (buscar != null)
				ActualizarPensionMesada(modelo);
			else
				InsertarPensionMesada(modelo);
		}

		public void ActualizarPensionMesada(PensionMesada_MPE modelo)
		{
			var aActualizar = _contexto.PensionMesada_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);
			aActualizar.NUMVINCULACION = modelo.NUMVINCULACION;
			aActualizar.CODVINCULACIONTIPO = modelo.CODVINCULACIONTIPO;
			aActualizar.VINCULACIONTIPO = modelo.VINCULACIONTIPO;
			aActualizar.CODTIPOPRESTACION = modelo.CODTIPOPRESTACION;
			aActualizar.TIPOPRESTACION = modelo.TIPOPRESTACION;
			aActualizar.NUMERORESOLUCION = modelo.NUMERORESOLUCION;
			aActualizar.FECHARESOLUCION = modelo.FECHARESOLUCION;
			aActualizar.IDENTIFICADOR = modelo.IDENTIFICADOR;
			aActualizar.FECHASTATUS = modelo.FECHASTATUS;
			aActualizar.FECHAEFECTIVIDAD = modelo.FECHAEFECTIVIDAD;
			_contexto.SaveChanges();
		}

		public void InsertarPensionMesada(PensionMesada_MPE modelo)
		{
			// As in InsertarPensionSustitucion, a copy is added so the caller's model stays
			// untracked.
			var insert = new PensionMesada_MPE
			{
				CODPRESTACION = modelo.CODPRESTACION,
				NUMVINCULACION = modelo.NUMVINCULACION,
				CODVINCULACIONTIPO = modelo.CODVINCULACIONTIPO,
				VINCULACIONTIPO = modelo.VINCULACIONTIPO,
				CODTIPOPRESTACION = modelo.CODTIPOPRESTACION,
				TIPOPRESTACION = modelo.TIPOPRESTACION,
				NUMERORESOLUCION = modelo.NUMERORESOLUCION,
				FECHARESOLUCION = modelo.FECHARESOLUCION,
				IDENTIFICADOR = modelo.IDENTIFICADOR,
				FECHASTATUS = modelo.FECHASTATUS,
				FECHAEFECTIVIDAD = modelo.FECHAEFECTIVIDAD
			};
			_contexto.PensionMesada_MPE.Add(insert);
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Static, so it needs no instance and opens its own connection and command from the given
		/// Motor.
		/// </summary>
		public static string ObtenerMensaje(Motor motor, string codMensaje, string valorDefecto = "")
		{
			using (var conn = motor.CrearConnection())
			using (var cmm = motor.CrearCommand(conn))
			{
				// The message code goes through CrearParam on the command, and the result of that
				// call is appended to the query text.
				cmm.CommandText = string.Concat("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = ", motor.CrearParam(cmm, "codMensaje", codMensaje));
				// The fallback handed to LeerEscalar is valorDefecto when it is not blank,
				// otherwise a text naming the code, so code X gives Configurar mensaje X.
				return motor.LeerEscalar(cmm, !string.IsNullOrWhiteSpace(valorDefecto) ? valorDefecto : string.Format("Configurar mensaje {0}", codMensaje)).ToString();
			}
		}

		/// <summary>
		/// Creates the act's notification row in state 1, with the creation and notification dates
		/// both set to now.
		/// </summary>
		public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
		{
			var insert = new ActoNotifPension_MPE
			{
				CODPRESTACION = codPrestacion,
				CODPENSIONACTO = codActo,
				CODACTONOTIFESTADO = decimal.One,
				FECHACREACION = DateTime.Now,
				FECHANOTIFICACION = DateTime.Now
			};

			_contexto.ActoNotifPension_MPE.Add(insert);
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Links an existing act row to a process step; when the benefit has no row for that act,
		/// nothing is saved and no error is raised.
		/// </summary>
		public void AsociarActoYProceso(decimal codPrestacion, decimal codActo, decimal codProcesoPrestacionPension)
		{
			var asociar = _contexto.PensionActo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONACTO == codActo);

			if (asociar != null)
			{
				asociar.CODPROCESOPRESTACIONPENSION = codProcesoPrestacionPension;
				_contexto.SaveChanges();
			}
		}

		public PreOtroDocumento_MPE SeleccionarPreOtroDocumento(decimal codPrestacion, decimal consecutivo)
		{
			return _contexto.PreOtroDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CONSECUTIVO == consecutivo);
		}

		/// <summary>
		/// Per-benefit counter: the benefit's highest CONSECUTIVO plus one, or 1 when it has none,
		/// unaffected by other benefits' documents. A benefit with documents 1 and 3 gets 4.
		/// </summary>
		public decimal ObtenerConsecutivoOtroDocumento(decimal codPrestacion)
		{
			var consecutivo = default(decimal);

			if (_contexto.PreOtroDocumento_MPE.Any(x => x.CODPRESTACION == codPrestacion))
				consecutivo = _contexto.PreOtroDocumento_MPE.Where(x => x.CODPRESTACION == codPrestacion).Max(x => x.CONSECUTIVO);

			return ++consecutivo;
		}

		/// <summary>
		/// Stores the model as given, so CONSECUTIVO must already be set, for instance from
		/// ObtenerConsecutivoOtroDocumento.
		/// </summary>
		public void InsertarPreOtroDocumento(PreOtroDocumento_MPE modelo)
		{
			_contexto.PreOtroDocumento_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		public List<PreOtroDocumentoItem_M> CargarPreOtroDocumentoLista(decimal codPrestacion)
		{
			// Inner join with the type table: a document whose type code has no match is left out.
			// Each item pairs the document entity with its type description.
			return _contexto.PreOtroDocumento_MPE.Join
			(
				_contexto.TipoPreOtroDocumento_MPE
				, p => p.CODTIPOPREOTRODOCUMENTO
				, t => t.CODTIPOPREOTRODOCUMENTO
				, (p, t) => new { p, t }
			)
			.Where(pt => pt.p.CODPRESTACION == codPrestacion)
			.Select(pt => new PreOtroDocumentoItem_M {
				PreOtroDocumento = pt.p,
				TipoPreOtroDocumento = pt.t.TIPOPREOTRODOCUMENTO
			}).ToList();
		}

		public void EliminarPreOtroDocumento(decimal codPrestacion, decimal consecutivo)
		{
			// Deleting a document that does not exist does nothing.
			var buscar = _contexto.PreOtroDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CONSECUTIVO == consecutivo);

			if (buscar != null)
			{
				_contexto.PreOtroDocumento_MPE.Remove(buscar);
				_contexto.SaveChanges();
			}
		}

		public List<PrestacionMotivo_MPE> SeleccionarMotivoLista(decimal codPrestacion, decimal codResultado)
		{
			return _contexto.PrestacionMotivo_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado).ToList();
		}

		/// <summary>
		/// The counter is scoped to the benefit and result pair: with motives 1 and 2 for result 5,
		/// the next one gets 3, while result 6 of the same benefit starts at 1.
		/// </summary>
		public void InsertarMotivo(decimal codPrestacion, decimal codResultado, string motivo)
		{
			var maxConsecutivo = default(decimal);
			
			if (_contexto.PrestacionMotivo_MPE.Any(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado))
				maxConsecutivo = _contexto.PrestacionMotivo_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado).Max(x => x.CONSECUTIVO);

			var modelo = new PrestacionMotivo_MPE
			{
				CODPRESTACION = codPrestacion,
				CODRESULTADO = codResultado,
				CONSECUTIVO = ++maxConsecutivo,
				MOTIVO = motivo,
				USUARIO = Motor.Certificado.Usuario,
				FECHA = DateTime.Now
			};
			_contexto.PrestacionMotivo_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		public void EliminarMotivo(decimal codPrestacion, decimal codResultado, decimal consecutivo)
		{
			// All three keys must match; a missing row is ignored.
			var eliminar = _contexto.PrestacionMotivo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado && x.CONSECUTIVO == consecutivo);

			if (eliminar != null)
			{
				_contexto.PrestacionMotivo_MPE.Remove(eliminar);
				_contexto.SaveChanges();
			}
		}

		public Empresa_MPP cargarEmpresa() {
			// No ordering is applied, so with several company rows which one comes back is up to
			// the database.
			return _contexto.Empresa_MPP.FirstOrDefault();
		}

		public List<PrestacionConsiderativa_MPE> SeleccionarConsiderativaLista(decimal codPrestacion, decimal codResultado)
		{
			return _contexto.PrestacionConsiderativa_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado).ToList();
		}

		/// <summary>
		/// Same per-benefit-and-result counter as InsertarMotivo, here for considerative texts.
		/// </summary>
		public void InsertarConsiderativa(decimal codPrestacion, decimal codResultado, string considerativa)
		{
			var maxConsecutivo = default(decimal);

			if (_contexto.PrestacionConsiderativa_MPE.Any(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado))
				maxConsecutivo = _contexto.PrestacionConsiderativa_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado).Max(x => x.CONSECUTIVO);

			var modelo = new PrestacionConsiderativa_MPE
			{
				CODPRESTACION = codPrestacion,
				CODRESULTADO = codResultado,
				CONSECUTIVO = ++maxConsecutivo,
				CONSIDERATIVA = considerativa,
				USUARIO = Motor.Certificado.Usuario,
				FECHA = DateTime.Now
			};
			_contexto.PrestacionConsiderativa_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		public void EliminarConsiderativa(decimal codPrestacion, decimal codResultado, decimal consecutivo)
		{
			var eliminar = _contexto.PrestacionConsiderativa_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado && x.CONSECUTIVO == consecutivo);

			if (eliminar != null)
			{
				_contexto.PrestacionConsiderativa_MPE.Remove(eliminar);
				_contexto.SaveChanges();
			}
		}

		public List<PrestacionResolutiva_MPE> SeleccionarResolutivaLista(decimal codPrestacion, decimal codResultado)
		{
			return _contexto.PrestacionResolutiva_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado).ToList();
		}

		/// <summary>
		/// Same per-benefit-and-result counter as InsertarMotivo, here for resolutive texts.
		/// </summary>
		public void InsertarResolutiva(decimal codPrestacion, decimal codResultado, string resolutiva)
		{
			var maxConsecutivo = default(decimal);

			if (_contexto.PrestacionResolutiva_MPE.Any(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado))
				maxConsecutivo = _contexto.PrestacionResolutiva_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado).Max(x => x.CONSECUTIVO);

			var modelo = new PrestacionResolutiva_MPE
			{
				CODPRESTACION = codPrestacion,
				CODRESULTADO = codResultado,
				CONSECUTIVO = ++maxConsecutivo,
				RESOLUTIVA = resolutiva,
				USUARIO = Motor.Certificado.Usuario,
				FECHA = DateTime.Now
			};
			_contexto.PrestacionResolutiva_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		public void EliminarResolutiva(decimal codPrestacion, decimal codResultado, decimal consecutivo)
		{
			var eliminar = _contexto.PrestacionResolutiva_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODRESULTADO == codResultado && x.CONSECUTIVO == consecutivo);

			if (eliminar != null)
			{
				_contexto.PrestacionResolutiva_MPE.Remove(eliminar);
				_contexto.SaveChanges();
			}
		}

		/// <summary>
		/// Projects only the listed columns into Prestacion_M inside the query, so no entity is
		/// loaded or tracked; returns null when no benefit has the code.
		/// </summary>
		public Prestacion_M ObtenerPrestacion(decimal codPrestacion)
		{
			return _contexto.Prestacion_MPE
				.Where(p => p.CODPRESTACION == codPrestacion)
				.Select(p => new Prestacion_M {
					CodPrestacion = p.CODPRESTACION,
					CodEmpleado = p.CODEMPLEADO,
					UsuarioDesiste = p.USUARIODESISTE,
					FechadDesiste = p.FECHADESISTE,
					CodEntidad = p.CODENTIDAD
				}).FirstOrDefault();
		}
	}
}
