/*
 * Reads and writes change requests (Novedad_MFM), their process steps (ProcesoNovedad_MFM),
 * affiliate records and employee data through one Entity Framework context held for the object's
 * lifetime. Reads use LINQ queries, plus one raw SQL query that lists each request with its newest
 * step. CrearNovedad and TransaccionSiguientePaso open a DbContextTransaction on that shared
 * context and call helpers that each run SaveChanges at once, so every helper write lands inside
 * the open transaction and is undone unless Commit is reached. New keys come from the current MAX
 * of the key column plus one, read through the same context. Employee edits are logged as JSON
 * before/after snapshots.
 */
using Polly;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using System.Data.Entity;
using System.Linq;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ProcesoAccion_MFM = FendaNo.Modelo.Particular.FM.ProcesoAccion_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;

namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Inherits Motor and the dispose pattern from BaseBD, and builds every query and save on the
    /// single context below.
    /// </summary>
    public class CotizanteBD : BaseBD
    {
        /// <summary>
        /// Shared by every method, so entities loaded by one call stay tracked for the next. A
        /// transaction begun on it also covers every later SaveChanges until it is committed or
        /// disposed.
        /// </summary>
        private FMContexto _contexto;

        public CotizanteBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new FMContexto(Motor);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            // Cleared after disposal, so any call made after Dispose fails instead of reaching a
            // disposed context.
            _contexto = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lists a document's requests with only their newest step. The subquery keeps the PN row
        /// whose CODPROCESONOVEDAD is the highest for that request. Requests in state 203 are left
        /// out, and only affiliate type 1 is kept. Result columns bind by name to ProcesoNovedad
        /// properties.
        /// </summary>
        public List<ProcesoNovedad> CargarProcesoNovedadFiltro(decimal codTipoDocumento, string numeroDocumento, decimal? codTipoNovedad)
        {
            string sentencia = $@"
            SELECT DISTINCT
            N.CODNOVEDAD
            , TN.TIPONOVEDAD
            , PS.PROCESOPASO
            , EN.ESTADONOVEDAD
            , N.FECHASOLICITUD           
            , PN.FECHA
            , N.NUMERODOCUMENTO
            ,PT.PARENTESCO
            ,NUEVONUMERODOCUMENTO
            ,CAMBIODOCUMENTO
            ,N.FECHARESPUESTA
            FROM NOVEDAD_TFM N
            INNER JOIN PROCESONOVEDAD_TFM PN ON PN.CODNOVEDAD = N.CODNOVEDAD
            INNER JOIN TIPONOVEDAD_TFM TN ON TN.CODTIPONOVEDAD = N.CODTIPONOVEDAD
            INNER JOIN PROCESOPASO_TFM PS ON PS.CODPROCESOPASO = PN.CODPROCESOPASO
            INNER JOIN ESTADONOVEDAD_TFM EN ON EN.CODESTADONOVEDAD = N.CODESTADONOVEDAD
            LEFT JOIN PARENTESCO_TFM PT ON PT.CODPARENTESCO = N.CODPARENTESCO
            WHERE N.CODTIPODOCUMENTO = {codTipoDocumento}
            AND N.NUMERODOCUMENTO = {Motor.Sql.Cadena(numeroDocumento)}
            AND PN.CODPROCESONOVEDAD = (SELECT MAX(PN2.CODPROCESONOVEDAD) FROM PROCESONOVEDAD_TFM PN2 WHERE PN2.CODNOVEDAD = N.CODNOVEDAD)
            AND EN.CODESTADONOVEDAD NOT IN (203)
            AND N.CODTIPOAFILIADO = {Motor.Sql.Numero(1.ToString())}";
                // Appended before the ORDER BY clause, which must stay last in the statement.
                if (codTipoNovedad.HasValue)
                    sentencia += $@"
                AND TN.CODTIPONOVEDAD = {codTipoNovedad.Value}";

            sentencia += $@"
                        ORDER BY FECHA DESC";
            return _contexto.Database.SqlQuery<ProcesoNovedad>(sentencia).ToList();
        }
        /// <summary>
        /// Compares the text form of the number, so 123 matches the document "123". The default 0
        /// matches "0", and ACTIVO must equal "1".
        /// </summary>
        public bool EstaEnGALBEDEX(decimal codEmpleado = 0)
        {
            return _contexto.Afiliado_MFM.Any(x => x.NUMERODOCUMENTO == codEmpleado.ToString() && x.ACTIVO == 1m.ToString());
        }
        public List<ProcesoNovedad_MFM> SeleccionarProcesosNovedad(decimal codNovedad)
        {
            return _contexto.ProcesoNovedad_MFM.Where(x => x.CODNOVEDAD == codNovedad).ToList();
        }
        /// <summary>
        /// Calls with a single decimal bind here rather than to the overload that takes an optional
        /// context, because C# prefers the candidate that needs no default argument. Callers that
        /// want one step by its key must pass the context explicitly.
        /// </summary>
        public List<ProcesoNovedad_MFM> SeleccionarProcesoNovedad(decimal codNovedad)
        {
            return _contexto.ProcesoNovedad_MFM.Where(x => x.CODNOVEDAD == codNovedad).ToList();
        }
        /// <summary>
        /// Insert assigns and saves the request key first, so the step can point to it. If the step
        /// insert throws, the using block disposes the transaction without Commit, and the request
        /// insert is rolled back too.
        /// </summary>
        public decimal CrearNovedad(Novedad_MFM novedad, ProcesoNovedad_MFM procesoNovedad)
        {
            using (DbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                Insertar(novedad);
                procesoNovedad.CODNOVEDAD = novedad.CODNOVEDAD;
                InsertarProcesoNovedad(procesoNovedad);
                transaccion.Commit();
                return novedad.CODNOVEDAD;
            }
        }
        public void Insertar(Novedad_MFM novedad)
        {
            // The key is the table maximum plus one: a highest key of 41 gives 42, and an empty
            // table gives 1.
            novedad.CODNOVEDAD = ObtenerConsecutivo();
            _contexto.Novedad_MFM.Add(novedad);
            _contexto.SaveChanges();
        }
        public void InsertarProcesoNovedad(ProcesoNovedad_MFM procesoNovedad)
        {
            procesoNovedad.CODPROCESONOVEDAD = ObtenerConsecutivoProcesoNovedad();
            // Overwrites any FECHA or USUARIO the caller set, stamping the current time and the
            // certificate's user.
            procesoNovedad.FECHA = DateTime.Now;
            procesoNovedad.USUARIO = Motor.Certificado.Usuario;
            _contexto.ProcesoNovedad_MFM.Add(procesoNovedad);
            _contexto.SaveChanges();
        }
        public decimal ObtenerConsecutivo()
        {
            decimal contador = 0;
            // Any is checked first because Max over an empty set cannot produce a non-nullable
            // decimal and throws.
            if (_contexto.Novedad_MFM.Any())
                contador = _contexto.Novedad_MFM.Max(x => x.CODNOVEDAD);
            return contador + 1;
        }
        public decimal ObtenerConsecutivoProcesoNovedad()
        {
            decimal contador = 0;
            if (_contexto.ProcesoNovedad_MFM.Any())
                contador = _contexto.ProcesoNovedad_MFM.Max(x => x.CODPROCESONOVEDAD);
            return contador + 1;
        }
        public decimal SeleccionarProceso(decimal codTipoNovedad)
        {
            ProcesoXTipoNovedad_MFM procesoXTiponovedad = _contexto.ProcesoXTipoNovedad_MFM.FirstOrDefault(x => x.CODTIPONOVEDAD == codTipoNovedad);
            // Returns 0 when no process is mapped to the type. If several are mapped, it returns
            // the first one the database yields.
            return procesoXTiponovedad != null ? procesoXTiponovedad.CODPROCESO : 0;
        }
        public List<ProcesoPaso_MFM> SeleccionarProcesoPasos(decimal codProceso)
        {
            // Inner join of steps to their process links, filtered by process. A step linked twice
            // to the same process appears twice, and no order is applied.
            return _contexto.ProcesoPaso_MFM.Join(_contexto.PasoXProceso_MFM,
                    pp => pp.CODPROCESOPASO,
                    pxp => pxp.CODPROCESOPASO,
                    (pp, pxp) => new { pp, pxp })
                .Where(paso => paso.pxp.CODPROCESO == codProceso)
                .Select(paso => paso.pp).ToList();
        }
        public Novedad_MFM SeleccionarNovedad(decimal codNovedad)
        {
            return _contexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);
        }
        public bool ExisteNovedadCotizanteVacia(decimal codEmpleado, decimal codTipoNovedad)
        {
            // The employee is matched by the text of codEmpleado against NUMERODOCUMENTOREF,
            // limited to affiliate type 1 and state 209.
            return _contexto.Novedad_MFM.Any(x =>
                x.NUMERODOCUMENTOREF == codEmpleado.ToString() &&
                x.CODTIPOAFILIADO == 1 &&
                x.CODESTADONOVEDAD == 209 &&
                x.CODTIPONOVEDAD == codTipoNovedad);
        }
        public ProcesoAccion_MFM SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            // Null when no action is set up for that step and step-state pair.
            return _contexto.ProcesoAccion_MFM.FirstOrDefault(x =>
                x.CODPROCESOPASO == codProcesoPaso &&
                x.CODESTADOPASO == codEstadoPaso);
        }
        public List<Novedad_MFM> SeleccionarNovedadXParentesco(decimal codNovedad, decimal codEmpleado, decimal codParentesco)
        {
            // The same six states that EstadosPermitidos returns. The current request is excluded
            // by key, so only other requests are returned.
            var estadosNovedad = new List<decimal>() { 101, 103, 107, 108, 110, 111 };
            return _contexto.Novedad_MFM.Where(x =>
                x.CODEMPLEADO == codEmpleado &&
                x.CODNOVEDAD != codNovedad &&
                x.CODPARENTESCO == codParentesco &&
                estadosNovedad.Contains(x.CODESTADONOVEDAD)).ToList();
        }
        public bool SeleccionarNovedadXBeneficiario(decimal codNovedad, decimal codEmpleado, decimal tipoDocumento, string numeroDocumento)
        {
            var estadosNovedad = EstadosPermitidos();
            // codNovedad must exist; otherwise novedad is null and the state check below throws.
            Novedad_MFM novedad = _contexto.Novedad_MFM.FirstOrDefault(x =>
                x.CODNOVEDAD == codNovedad);
            // A request in state 107 short-circuits to false before the wider search runs.
            if (novedad.CODESTADONOVEDAD == 107)
                return false;
           
            // True when the employee has any request of the same type for this beneficiary
            // document in an allowed state. The lookup request itself is not excluded by key.
            return _contexto.Novedad_MFM.Any(x =>
                x.CODEMPLEADO == codEmpleado &&
                x.CODTIPONOVEDAD == novedad.CODTIPONOVEDAD &&
                x.CODTIPODOCUMENTO == tipoDocumento &&
                x.NUMERODOCUMENTO == numeroDocumento &&
                estadosNovedad.Contains(x.CODESTADONOVEDAD));
        }

        private List<decimal> EstadosPermitidos()
        {
            // Built fresh on each call, so callers may change the list without affecting others.
            var estadosNovedad = new List<decimal>
            {
                101,
                103,
                107,
                108,
                110,
                111
            };
            return estadosNovedad;
        }

        public List<Afiliado_MFM> SeleccionarAfiliadoXParentesco(string numeroDocumentoRef, decimal codParentesco)
        {
           // Self-join that pairs each member row with the row whose CODAFILIADO equals its
           // CODAFILIADOREF. It keeps active members of the given kinship whose referenced
           // contributor holds numeroDocumentoRef.
           return _contexto.Afiliado_MFM
                .Join(_contexto.Afiliado_MFM,
                    familiar => familiar.CODAFILIADOREF,
                    cotizante => cotizante.CODAFILIADO,
                    (familiar, cotizante) => new { familiar, cotizante })
                .Where(par =>
                    par.cotizante.NUMERODOCUMENTO == numeroDocumentoRef &&
                    par.familiar.CODPARENTESCO == codParentesco &&
                    par.familiar.ACTIVO == "1")
                .Select(par => par.familiar)
                .ToList();
        }
        public ParentescoConfiguracion_MFM SeleccionarParentescoConfiguracion(decimal codParentesco)
        {
            return _contexto.ParentescoConfiguracion_MFM.FirstOrDefault(x => x.CODPARENTESCO == codParentesco);
        }
        public string TraerPaisXCiudad(decimal codCiudad)
        {
            var ciudad = _contexto.Ciudad_MPP.FirstOrDefault(x => x.CODCIUDAD == codCiudad);
            // Returns an empty string rather than null when the city is unknown.
            return ciudad != null ? ciudad.CIUDADEXT : "";
        }

        public Afiliado_MFM TraerAfiliado(decimal codTipoDocumento, string numeroDocumento)
        {
           
            Afiliado_MFM afiliado = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento);
            // Never returns null, so callers can use the result without checking it.
            if (afiliado == null)
                throw new ApplicationException("La novedad no tiene afiliado asociado");
            return afiliado;
        }

        public string CargarDatosAlias(string codAliasNumero, string codEntrada)
        {
            AliasNumeroDet_MFM numeroDet_MFM = _contexto.AliasNumeroDet_MFM.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
            // Maps an input code to an output code inside one alias group. Returns an empty string
            // when no mapping row exists.
            return numeroDet_MFM != null ? numeroDet_MFM.CODSALIDA : "";
        }
        /// <summary>
        /// The steps run in this order: copy the request fields, set the optional state, close the
        /// current step with codEstadoPaso, add the optional next step, edit the optional
        /// affiliate, and update the employee data. All steps save through _contexto inside its
        /// transaction.
        /// </summary>
        public void TransaccionSiguientePaso(decimal codProcesoNovedad, decimal codEstadoPaso, ProcesoNovedad_MFM procesoNovedadNuevo, Novedad_MFM novedad, decimal? codEstadoNovedad, Afiliado_MFM afiliado = null,Direccion_MTH direccionEmpleado = null, RespuestaConsultaAfiliado respuestaHosvital = null)
        {
            // Each helper below saves right away, but only within this transaction. An exception
            // in any step leaves Commit unreached, and disposal rolls back every earlier step.
            using (DbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                ActualizarNovedad(novedad);
                if(codEstadoNovedad.HasValue)
                    ActualizarEstado(_contexto, novedad.CODNOVEDAD, codEstadoNovedad.Value);
                ActualizarEstadoProcesoNovedad(codProcesoNovedad, codEstadoPaso);
                
                if(procesoNovedadNuevo != null)
                    InsertarProcesoNovedad(procesoNovedadNuevo, _contexto);
                if(afiliado != null)
                    EditarAfiliado(afiliado, respuestaHosvital);
                // Always runs. The employee must exist, and direccionEmpleado must be non-null
                // whenever that employee has a stored address row, despite the null default.
                ActualizarInfEmpleado(novedad,direccionEmpleado);
                transaccion.Commit();
            }
        }

        private void ActualizarInfEmpleado(Novedad_MFM novedad, Direccion_MTH direccionempleado)
        {
            // The employee is found by the request's document type and number, not by CODEMPLEADO.
            var empleadoInf = _contexto.Empleado_MPP.FirstOrDefault(x => x.NUMDOCUMENTO == novedad.NUMERODOCUMENTO && x.CODTIPODOCUMENTO == novedad.CODTIPODOCUMENTO);
            // The cast lets the non-nullable address key be compared with the nullable
            // CODDIRECCION.
            var direccionEmpleado = _contexto.Direccion_MTH.FirstOrDefault(x => x.CODDIRECCION == (decimal?)empleadoInf.CODDIRECCION);
            if (direccionEmpleado != null)
            {
                // Every address part is replaced, including with nulls from the incoming address.
                direccionEmpleado.CODLETRAPREFIJO = direccionempleado.CODLETRAPREFIJO;
                direccionEmpleado.CODLETRASUFIJO = direccionempleado.CODLETRASUFIJO;
                direccionEmpleado.CODLETRAVIAPRINCIPAL = direccionempleado.CODLETRAVIAPRINCIPAL;
                direccionEmpleado.CODLETRAVIASECUNDARIA = direccionempleado.CODLETRAVIASECUNDARIA;
                direccionEmpleado.CODORIENTACIONVIAPRINCIPAL = direccionempleado.CODORIENTACIONVIAPRINCIPAL;
                direccionEmpleado.CODORIENTACIONVIASECUNDARIA = direccionempleado.CODORIENTACIONVIASECUNDARIA;
                direccionEmpleado.CODPREFIJO = direccionempleado.CODPREFIJO;
                direccionEmpleado.CODSUFIJO = direccionempleado.CODSUFIJO;
                direccionEmpleado.CODTIPOVIAPRINCIPAL = direccionempleado.CODTIPOVIAPRINCIPAL;
                direccionEmpleado.COMPLEMENTO = direccionempleado.COMPLEMENTO;
                direccionEmpleado.NUMPLACA = direccionempleado.NUMPLACA;
                direccionEmpleado.NUMVIAPRINCIPAL = direccionempleado.NUMVIAPRINCIPAL;
                direccionEmpleado.NUMVIASECUNDARIA = direccionempleado.NUMVIASECUNDARIA;
               
            }

            // The snapshot is taken before the edits below, so the audit row holds the prior and
            // new JSON of the same tracked entity.
            var valorAnterior = JsonConvert.SerializeObject(empleadoInf);
            empleadoInf.EMAIL = novedad.EMAIL;
            // Civil status is kept when the request has none. Email, mobile and address are always
            // overwritten, even with null.
            if (novedad.CODESTADOCIVIL.HasValue)
                empleadoInf.CODESTADOCIVIL = novedad.CODESTADOCIVIL.Value;
            empleadoInf.MOVIL = novedad.CELULAR;
            empleadoInf.DIRECCION = novedad.DIRECCION;

            var valorActual = JsonConvert.SerializeObject(empleadoInf);
            // The cast requires the request to carry CODEMPLEADO. A null value throws
            // InvalidOperationException.
            CrearEmpleadoActualizacion(valorActual, valorAnterior, "U", (decimal)novedad.CODEMPLEADO);
            // The audit insert's own SaveChanges already writes the pending employee and address
            // edits on the shared context. This call saves anything still pending.
            _contexto.SaveChanges();
        }

        public void ActualizarNovedad(Novedad_MFM novedad)
        {
            Actualizar(novedad, _contexto);
        }

        public void ActualizarEstado(FMContexto contexto, decimal codNovedad, decimal codEstadoNovedad)
        {
            // Uses the caller's context, so the update joins whatever transaction that context has
            // open.
            Novedad_MFM novedad = Seleccionar(codNovedad, contexto);
            novedad.CODESTADONOVEDAD = codEstadoNovedad;
            novedad.FECHAESTADO = DateTime.Now;
            contexto.SaveChanges();
        }

        public void ActualizarEstadoProcesoNovedad(decimal codProcesoNovedad, decimal codEstadoPaso)
        {
            // The context is passed so the single-row overload is chosen instead of the list
            // overload.
            ProcesoNovedad_MFM procesoNovedad = SeleccionarProcesoNovedad(codProcesoNovedad, _contexto);
            // FECHA and FECHAMODIFICACION both take the current time when the step is closed.
            procesoNovedad.FECHA = DateTime.Now;
            procesoNovedad.CODESTADOPASO = codEstadoPaso;
            procesoNovedad.FECHAMODIFICACION = DateTime.Now;
            procesoNovedad.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            _contexto.SaveChanges();
        }

        public void InsertarProcesoNovedad(ProcesoNovedad_MFM procesoNovedad, FMContexto contexto)
        {
            // A null context falls back to the shared one, and the key is read from the same
            // context the row is added to.
            if (contexto == null)
                contexto = _contexto;
            procesoNovedad.CODPROCESONOVEDAD = ObtenerConsecutivoProcesoNovedad(contexto);
            procesoNovedad.FECHA = DateTime.Now;
            procesoNovedad.USUARIO = Motor.Certificado.Usuario;
            contexto.ProcesoNovedad_MFM.Add(procesoNovedad);
            contexto.SaveChanges();
        }
       
        public decimal ObtenerConsecutivoProcesoNovedad(FMContexto contexto = null)
        {
            // Calls with no argument bind to the parameterless overload, which does the same work
            // on _contexto.
            if (contexto == null)
                contexto = _contexto;
            decimal contador = 0;
            if (contexto.ProcesoNovedad_MFM.Any())
                contador = contexto.ProcesoNovedad_MFM.Max(x => x.CODPROCESONOVEDAD);
            return contador + 1;
        }

        public ProcesoNovedad_MFM SeleccionarProcesoNovedad(decimal codProcesoNovedad, FMContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            // Null when the key does not exist, and callers that set fields on the result need it
            // present.
            return contexto.ProcesoNovedad_MFM.FirstOrDefault(x => x.CODPROCESONOVEDAD == codProcesoNovedad);
        }

        public Novedad_MFM Seleccionar(decimal codNovedad, FMContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            return contexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);
        }

        public void Actualizar(Novedad_MFM modelo, FMContexto contexto)
        {
            // The stored request must exist. Only the fields listed are copied; state, type and
            // employee keep their stored values.
            Novedad_MFM novedad = Seleccionar(modelo.CODNOVEDAD, contexto);
            novedad.CAMBIODOCUMENTO = modelo.CAMBIODOCUMENTO;
            novedad.NUEVOCODTIPODOCUMENTO = modelo.NUEVOCODTIPODOCUMENTO;
            novedad.NUEVONUMERODOCUMENTO = modelo.NUEVONUMERODOCUMENTO;
            novedad.CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO;
            novedad.NUMERODOCUMENTO = modelo.NUMERODOCUMENTO;
            novedad.FECHANACIMIENTO = modelo.FECHANACIMIENTO;
            novedad.CODCIUDADNACIMIENTO = modelo.CODCIUDADNACIMIENTO;
            novedad.CODPARENTESCO = modelo.CODPARENTESCO;
            novedad.TELEFONO = modelo.TELEFONO;
            novedad.CELULAR = modelo.CELULAR;
            novedad.DIRECCION = modelo.DIRECCION;
            novedad.GRUPOSANGUINEO = modelo.GRUPOSANGUINEO;
            novedad.CODCIUDADRESIDENCIA = modelo.CODCIUDADRESIDENCIA;
            novedad.EMAIL = modelo.EMAIL;
            novedad.NOMBRE1 = modelo.NOMBRE1;
            novedad.NOMBRE2 = modelo.NOMBRE2;
            novedad.APELLIDO1 = modelo.APELLIDO1;
            novedad.APELLIDO2 = modelo.APELLIDO2;
            novedad.CODESTADOCIVIL = modelo.CODESTADOCIVIL;
            novedad.CODSEXO = modelo.CODSEXO;
            novedad.CODTIPODISCAPACIDAD = modelo.CODTIPODISCAPACIDAD;
            novedad.CODGRADODISCAPACIDAD = modelo.CODGRADODISCAPACIDAD;
            novedad.FALLOJUDICIAL = modelo.FALLOJUDICIAL;
            novedad.FECHAAFILIACION = modelo.FECHAAFILIACION;
            // The assigned user is cleared and FECHASOLICITUD is reset to now rather than copied.
            novedad.USUARIOASIGNADO = "";
            novedad.NUMEROFALLO = modelo.NUMEROFALLO;
            novedad.FECHAFALLO = modelo.FECHAFALLO;
            novedad.CODTERCERO = modelo.CODTERCERO;
            novedad.FECHASOLICITUD = DateTime.Now;
            novedad.FECHAINICIAL = modelo.FECHAINICIAL;
            novedad.FECHAFINAL = modelo.FECHAFINAL;
            novedad.CODTIPOFALLO = modelo.CODTIPOFALLO;
            novedad.ESCERTIFICADODISCAPACIDAD = modelo.ESCERTIFICADODISCAPACIDAD;
            novedad.FECHAEFECTIVARETIRO = modelo.FECHAEFECTIVARETIRO;
            novedad.CODMOTIVORETIROBENEFICIARIO = modelo.CODMOTIVORETIROBENEFICIARIO;
            contexto.SaveChanges();
        }

        public void ActualizarRespuestaHosvital(decimal codNovedad, string respuestaHosvital)
        {
            // Stores the raw reply text with the current time. The request must exist.
            Novedad_MFM novedad = _contexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);
            novedad.RESPUESTAHOSVITAL = respuestaHosvital;
            novedad.FECHARESPUESTA = DateTime.Now;
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Throws when the document has no active affiliation, unless a reply with StatusCode "1"
        /// is given. When a reply is given and no record exists at all, active or not, a new active
        /// record is created. Otherwise the active record is updated; if only an inactive record
        /// exists, it is made active and updated.
        /// </summary>
        public void EditarAfiliado(Afiliado_MFM afiliado, RespuestaConsultaAfiliado respuestaHosvital = null)
        {
            // Two lookups: any record for the document, and the active one. With several inactive
            // rows, which one afiliadoActual gets is unspecified.
            Afiliado_MFM afiliadoActual = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO && x.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO );
            Afiliado_MFM editado = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == afiliado.CODTIPODOCUMENTO && x.NUMERODOCUMENTO == afiliado.NUMERODOCUMENTO && x.ACTIVO == "1");
            if (editado == null && (respuestaHosvital == null || respuestaHosvital.StatusCode != "1"))
                throw new ApplicationException(string.Format("El Cotizante con tipo de documento {0} y numero de documento {1} no tiene una afiliación activa",
                    afiliado.CODTIPODOCUMENTO, afiliado.NUMERODOCUMENTO));

            // Reaching here with no record at all means editado was also null, so the check above
            // passed only through StatusCode "1".
            if (respuestaHosvital != null && afiliadoActual == null)
            {
                decimal consecutivoAfiliado = 1;
                if (_contexto.Afiliado_MFM.Any())
                    consecutivoAfiliado = _contexto.Afiliado_MFM.Max(x => x.CODAFILIADO) + 1;
                afiliado.CODAFILIADO = consecutivoAfiliado;
                afiliado.ACTIVO = "1";

                _contexto.Afiliado_MFM.Add(afiliado);
                _contexto.SaveChanges();
            }
            else
            {
                if (editado == null)
                {
                    // Here a record exists but none is active, so the found row is reactivated and
                    // then updated.
                    editado = afiliadoActual;
                    editado.ACTIVO = "1";
                }
                // Document type and number are kept, since they identified the record. Only the
                // personal fields listed below are replaced.
                editado.FECHANACIMIENTO = afiliado.FECHANACIMIENTO;
                editado.CODCIUDADNACIMIENTO = afiliado.CODCIUDADNACIMIENTO;
                editado.CODPARENTESCO = afiliado.CODPARENTESCO;
                editado.TELEFONO = afiliado.TELEFONO;
                editado.CELULAR = afiliado.CELULAR;
                editado.DIRECCION = afiliado.DIRECCION;
                editado.GRUPOSANGUINEO = afiliado.GRUPOSANGUINEO;
                editado.CODCIUDADRESIDENCIA = afiliado.CODCIUDADRESIDENCIA;
                editado.EMAIL = afiliado.EMAIL;
                editado.NOMBRE1 = afiliado.NOMBRE1;
                editado.NOMBRE2 = afiliado.NOMBRE2;
                editado.APELLIDO1 = afiliado.APELLIDO1;
                editado.APELLIDO2 = afiliado.APELLIDO2;
                editado.CODESTADOCIVIL = afiliado.CODESTADOCIVIL;
                editado.CODSEXO = afiliado.CODSEXO;
                editado.CODTIPODISCAPACIDAD = afiliado.CODTIPODISCAPACIDAD;
                editado.CODGRADODISCAPACIDAD = afiliado.CODGRADODISCAPACIDAD;
                _contexto.SaveChanges();
            }

        }

        public void CrearEmpleadoActualizacion(string valorActual, string valorAnterior, string accion, decimal codEmpleado)
        {
            // The audit key is MAX plus one, read through the shared context, and the row is
            // stamped with the certificate's user and the current time.
            decimal consecutivoEmpleadoActualizacion = ConsecutivoEmpleadoActualizacion();
            EmpleadoActualizacion_MPP empleadoActualizacion = new EmpleadoActualizacion_MPP
            {
                CODEMPLEADOACTUALIZACION = consecutivoEmpleadoActualizacion,
                ACCION = accion,
                VALORACTUAL = valorActual,
                VALORANTERIOR = valorAnterior,
                CODEMPLEADO = codEmpleado,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario
            };
            _contexto.EmpleadoActualizacion_MPP.Add(empleadoActualizacion);
            _contexto.SaveChanges();
        }
        public decimal ConsecutivoEmpleadoActualizacion()
        {
            decimal codigo = 0;
            // A local name for the shared context. No other context is used.
            FMContexto contexto = _contexto;
            if (contexto.EmpleadoActualizacion_MPP.Any())
                codigo = contexto.EmpleadoActualizacion_MPP.Max(x => x.CODEMPLEADOACTUALIZACION);
            return codigo + 1;
        }
    }
}
