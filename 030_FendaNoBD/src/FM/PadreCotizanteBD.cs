/*
 * Loads and saves "padre cotizante" novedades through an EF Core context on an Oracle database,
 * passing most reads straight to the FM context and doing writes with raw or interpolated SQL.
 * TransaccionSiguientePaso is the main write path. Inside one transaction it reloads the novedad,
 * may change its state and effective dates, may insert a follow-up novedad, then records or clears
 * a motive row depending on the action, and may run a stored procedure that edits the affiliate
 * before committing. GuardarMensualidadPago follows the same reload, update, save and commit
 * pattern for payment rows. New consecutive numbers are the current maximum plus one.
 */
#pragma warning disable 1591

using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;
using System.Linq.Expressions;
using FendaNo.BD.FM;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;

namespace FendaNo.BD.FM
{
    public partial class PadreCotizanteBD : BaseBD
    {
        /// <summary>
        /// All reads and writes go through this context. The one-argument constructor shares the
        /// motor's instance, while the other builds a separate one from the given connection
        /// string, so a transaction begun here only covers work done on this instance.
        /// </summary>
        private readonly FMContexto _fmContexto;
        private readonly NovedadBD _novedadBD;
        /// <summary>
        /// These two contexts are assigned only by the constructor that takes a connection string;
        /// the other constructor leaves them null.
        /// </summary>
        public readonly PEContexto _PEContexto;
        public readonly PEParticularContexto _PEParticularContexto;
        public Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction? Transaction { get; set; }

        /// <summary>
        /// The NovedadBD here is built from the base class's Motor property and shares no
        /// connection string with this object.
        /// </summary>
        public PadreCotizanteBD(Motor motor) : base(motor)
        {
            _fmContexto = motor.FMContexto;
            _novedadBD = new NovedadBD(Motor);
        }

        /// <summary>
        /// Each context and the NovedadBD are created against the given connection string, apart
        /// from _PEContexto (taken from the motor) and _PEParticularContexto (built from the
        /// motor's FM connection string).
        /// </summary>
        public PadreCotizanteBD(Motor motor, string cadenaConexion) : base(motor)
        {
            _fmContexto = new FMContexto(motor, cadenaConexion);
            _PEContexto = motor.PEContexto;
            _PEParticularContexto = new PEParticularContexto(motor.CadenaConexionFM, motor.Settings);
            _novedadBD = new NovedadBD(motor, cadenaConexion);
        }
        #region CargarInformacionBasica

        /// <summary>
        /// The three loaders below pass their arguments unchanged to the matching FMContexto
        /// methods and return their results.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroItem>> CargarFiltroAsync(PadreCotizanteFiltro filtro, string usuarioAsignado)
        {
            return await _fmContexto.CargarFiltroAsync(filtro, usuarioAsignado);
        }
  
        public async Task<PadreCotizanteViewModel> CargarNovedad(decimal codNovedad)
        {
            return await _fmContexto.CargarNovedad(codNovedad);
        }

        public async Task<PadreCotizanteViewModel> CargarNovedadPC(decimal codNovedad)
        {
            return await _fmContexto.CargarNovedadPC(codNovedad);
        }

        #endregion

        #region Transaccion

        /// <summary>
        /// The boolean flags choose optional steps. Approval forces the state value and allows the
        /// effective-date update. The failure flag inserts a follow-up novedad. editarAfiliacion
        /// lets the affiliate stored procedure run, subject to the configuration check below.
        /// </summary>
        public async Task TransaccionSiguientePaso(
            PadreCotizanteViewModel padreCotizante,
            Afiliado_MFM afiliado,
            decimal codEntidad,
            decimal? codEstadoNovedad,
            bool editarAfiliacion = true,
            bool actualizarAEstadoAprobadoPorReportar = false,
            DateTime? fechaEfectiva = null,
            bool crearRetiroFechaFuturaXFallo = false)
        {
            // If any awaited step throws, the using block disposes the transaction without Commit,
            // so EF rolls back everything done on _fmContexto within it.
            using (IDbContextTransaction transaction = _fmContexto.Database.BeginTransaction())
            {
                // The novedad is reloaded from the database and not taken from the view model, so
                // state changes apply to the stored entity.
                Novedad_MFM novedad = await _novedadBD.SeleccionarAsync(padreCotizante.Novedad.CODNOVEDAD);

                // When this flag is set, any state passed by the caller is replaced, so the state
                // update below always runs.
                if (actualizarAEstadoAprobadoPorReportar)
                {
                    //Cambia el estado directamente a aprobada
                    codEstadoNovedad = 111;
                }

                // For this novedad type, the assigned user is copied onto the reloaded entity
                // before the state update.
                if (padreCotizante.Novedad.CODTIPONOVEDAD == 104)
                    novedad.USUARIOASIGNADO = padreCotizante.Novedad.USUARIOASIGNADO;


                if (codEstadoNovedad.HasValue)
                    await _novedadBD.ActualizarEstadoNovedad(_fmContexto, novedad, codEstadoNovedad.Value);

                // The effective date is written only when both the approval flag and a date are
                // present. Either one alone skips this step.
                if(actualizarAEstadoAprobadoPorReportar && fechaEfectiva.HasValue)
                    await ActualizarFechaEfectiva(novedad.CODNOVEDAD, fechaEfectiva.Value);

                //Crea la novedad de retiro a fecha futura por fallo
                if (crearRetiroFechaFuturaXFallo)
                    await InsertarNovedadRetiro(novedad, _fmContexto);

                // For action 23 a motive row with code 35 is inserted, and for 22 one with code
                // 36. Both use the MOTIVORECHAZO text. Any other action deletes every motive row
                // for the novedad.
                if (padreCotizante.ACCION == 23)
                {
                    await GuardarMotivoRechazo(padreCotizante);
                }
                else if (padreCotizante.ACCION == 22)
                {
                    await GuardarMotivoDevolucion(padreCotizante);
                }
                else
                {
                    await LimpiarMotivos(padreCotizante);
                }

                //Se valida que este apagado el permiso en configuración para que se edite el afiliado
                UtilBD utilBD = new UtilBD(Motor);
                // The affiliate edit runs unless this setting is exactly "S", so a missing or
                // empty value still lets it run.
                string valConfig = await utilBD.CargarConfiguracion("APAGARVERSHOSVI");
                if (editarAfiliacion && valConfig != "S")
                {
                    // For affiliate type 1, the reference is set to 0 on the object before it is
                    // passed to EditarAfiliado.
                    if (afiliado.CODTIPOAFILIADO == 1)
                        afiliado.CODAFILIADOREF = 0;
                    await EditarAfiliado(afiliado, novedad, codEntidad);
                    
                }


                // Commit comes last, so the state, dates, follow-up novedad, motive and affiliate
                // edit are saved together or not at all.
                transaction.Commit();
            }
        }

        public async Task GuardarMotivoRechazo(PadreCotizanteViewModel padreCotizante)
        {
            // The INSERT ... SELECT FROM DUAL guarded by NOT EXISTS adds at most one motive row
            // per novedad. If a row already exists, nothing changes, including its motive code and
            // text. ExecuteSqlInterpolatedAsync sends the interpolated values as parameters.
            FormattableString sql = $@"INSERT INTO NOVEDADPADRECOTIZANTE_MFM
SELECT
    {padreCotizante.Novedad.CODNOVEDAD} AS CODNOVEDAD
    ,35 AS CODMOTIVO
    ,{padreCotizante.MOTIVORECHAZO} AS MOTIVODESCRIPCION
    ,{padreCotizante.USUARIO} AS USUARIO
    ,SYSDATE AS FECHACREACION
    ,NULL AS CONSECUTIVO
FROM DUAL
WHERE NOT EXISTS(SELECT CODNOVEDAD FROM NOVEDADPADRECOTIZANTE_MFM WHERE CODNOVEDAD = {padreCotizante.Novedad.CODNOVEDAD})";
            await _fmContexto.Database.ExecuteSqlInterpolatedAsync(sql);
        }

        /// <summary>
        /// Same guarded single-row insert as GuardarMotivoRechazo, differing only in motive code
        /// 36.
        /// </summary>
        public async Task GuardarMotivoDevolucion(PadreCotizanteViewModel padreCotizante)
        {
            FormattableString sql = $@"INSERT INTO NOVEDADPADRECOTIZANTE_MFM
SELECT
    {padreCotizante.Novedad.CODNOVEDAD} AS CODNOVEDAD
    ,36 AS CODMOTIVO
    ,{padreCotizante.MOTIVORECHAZO} AS MOTIVODESCRIPCION
    ,{padreCotizante.USUARIO} AS USUARIO
    ,SYSDATE AS FECHACREACION
    ,NULL AS CONSECUTIVO
FROM DUAL
WHERE NOT EXISTS(SELECT CODNOVEDAD FROM NOVEDADPADRECOTIZANTE_MFM WHERE CODNOVEDAD = {padreCotizante.Novedad.CODNOVEDAD})";
            await _fmContexto.Database.ExecuteSqlInterpolatedAsync(sql);
        }

        public async Task LimpiarMotivos(PadreCotizanteViewModel padreCotizante) 
        {
            // Deletes every motive row for the novedad. When there is none, the statement affects
            // zero rows and does not fail.
            string sql = "DELETE FROM NOVEDADPADRECOTIZANTE_MFM WHERE CODNOVEDAD = " + padreCotizante.Novedad.CODNOVEDAD;
            await _fmContexto.Database.ExecuteSqlRawAsync(sql, []);
        }

        #endregion
        #region Afiliado

        public async Task EditarAfiliado(Afiliado_MFM afiliado, Novedad_MFM novedad, decimal codEntidad)
        {

            // Calls the Oracle procedure with named bind parameters. A null return-type code from
            // the novedad is sent as DBNull rather than omitted.
            await _fmContexto.Database.ExecuteSqlRawAsync("CALL PRC_EDITAR_AFILIADO_R(:CODAFILIADO, :CODENTIDAD, :CODPARENTESCO, :CODTIPODEVOLUCION)", 
                new OracleParameter("CODAFILIADO", afiliado.CODAFILIADO), 
                new OracleParameter("CODENTIDAD", codEntidad), 
                new OracleParameter("CODPARENTESCO", afiliado.CODPARENTESCO), 
                new OracleParameter("CODTIPODEVOLUCION", (object?)novedad.CODMOTIVODEVOLUCION ?? DBNull.Value));

        }        
        #endregion

        #region NovedadPadreCotizante
        public async Task<NovedadPadreCotizante_MFM?> SeleccionarNovedadPadreCotizante(decimal codNovedad)
        {
            // Returns the first matching row, or null when the novedad has no motive row.
            return await _fmContexto.NovedadPadreCotizante_MFM.Where(x => x.CODNOVEDAD == codNovedad).FirstOrDefaultAsync();
        }

        public async Task ActualizarFechaEfectiva(decimal codNovedad, DateTime fechaEfectiva)
        {
            // The date is written as a day/month/year literal inside TO_DATE, so its time of day
            // is dropped. Both retiro fields get the same date. For example, 2024-03-05 14:30
            // becomes TO_DATE('05/03/2024', 'DD/MM/YYYY').
            string fechaEfectivaStr = $"TO_DATE('{fechaEfectiva.ToString("dd/MM/yyyy")}', 'DD/MM/YYYY')";
            string sql = $@"UPDATE Novedad_MFM
SET EFECTIVARETIRODESDE = {fechaEfectivaStr}
,EFECTIVARETIROHASTA = {fechaEfectivaStr}
WHERE CODNOVEDAD = {codNovedad}";

            await _fmContexto.Database.ExecuteSqlRawAsync(sql, []);
        }
        #endregion

        #region Documentos Novedad
        public async Task<List<NovedadDocumentoPC>> CargarDocumentosNovedadPCAsync(decimal codNovedad, decimal fase, decimal codEntidad)
        {
            return await _fmContexto.CargarDocumentosNovedadPCAsync(codNovedad, fase, codEntidad);
        }

        public async Task<List<NovedadDocumentoPC>> CargarDocumentosNovedadPCSinFaseAsync(decimal codNovedad, decimal codEntidad)
        {
            return await _fmContexto.CargarDocumentosNovedadPCSinFaseAsync(codNovedad, codEntidad);
        }
        #endregion
        #region MensualidadPago

        /// <summary>
        /// The state change and the new payment row are committed together. If either step throws,
        /// the transaction is disposed uncommitted and both are rolled back.
        /// </summary>
        public async Task GuardarMensualidadPago(MensualidadPago_MFM mensualidad, decimal? codEstadoNovedad)
        {
            using (IDbContextTransaction transaction = _fmContexto.Database.BeginTransaction())
            {
                Novedad_MFM novedad= await _novedadBD.SeleccionarAsync(mensualidad.CODNOVEDAD);
                // A novedad already in state 111 keeps that state even when a new state is passed.
                if (codEstadoNovedad.HasValue && novedad.CODESTADONOVEDAD != 111)
                    await _novedadBD.ActualizarEstadoNovedad(_fmContexto, novedad, codEstadoNovedad.Value);

                await _fmContexto.MensualidadPago_MFM.AddAsync(mensualidad);
                // SaveChangesAsync must run before Commit. Otherwise the added payment row would
                // never reach the database inside the transaction.
                await _fmContexto.SaveChangesAsync();
                transaction.Commit();
            }
        }

        public decimal ObtenerConsecutivoMensualidad(string numerodocumento)
        {
            decimal consecutivo = 0;
            // Loads every payment row for the document into memory and takes the maximum there.
            // For consecutivos 1, 2 and 5 the result is 6. With no rows it is 1.
            var santander = _fmContexto.MensualidadPago_MFM.Where(x => x.NUMERODOCUMENTOPADRECOT == numerodocumento).ToList();
            if (santander.Any())
                consecutivo = santander.Max(x => x.CONSECUTIVO);

            return consecutivo + 1;
        }


        /// <summary>
        /// A null context falls back to _fmContexto. Any and Max run as two separate queries on the
        /// whole set, and an empty table gives 1.
        /// </summary>
        public decimal ObtenerConsecutivoSinCondicion<T>(DbContextoBase contexto, Expression<Func<T, decimal>> propiedad) where T : class
        {
            if(contexto == null)
                contexto = _fmContexto;

            decimal consecutivo = 0;
            if (contexto.Set<T>().Any())
                consecutivo = contexto.Set<T>().Max(propiedad);

            return consecutivo + 1;
        }

        public async Task InsertarNovedadRetiro(Novedad_MFM original, FMContexto contexto = null)
        {
            if(contexto == null)
                contexto = _fmContexto;

            // The new novedad's code is always computed on _fmContexto, even when another context
            // is passed. Type 104 and state 111 are fixed. FECHAEFECTIVARETIRO is taken from the
            // original's FECHAFINAL. The other fields are copied one for one.
            Novedad_MFM nuevaNovedadRetiro = new()
            {
                CODNOVEDAD = ObtenerConsecutivoSinCondicion(_fmContexto, (Novedad_MFM x) => x.CODNOVEDAD),
                CODTIPONOVEDAD = 104,
                CAMBIODOCUMENTO = original.CAMBIODOCUMENTO,
                NUEVOCODTIPODOCUMENTO = original.NUEVOCODTIPODOCUMENTO,
                NUEVONUMERODOCUMENTO = original.NUEVONUMERODOCUMENTO,
                CODTIPODOCUMENTO = original.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = original.NUMERODOCUMENTO,
                CODENTIDAD = original.CODENTIDAD,
                CODEMPLEADO = original.CODEMPLEADO,
                CODTIPODOCUMENTOREF = original.CODTIPODOCUMENTOREF,
                NUMERODOCUMENTOREF = original.NUMERODOCUMENTOREF,
                FECHANACIMIENTO = original.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = original.CODCIUDADNACIMIENTO,
                CODPARENTESCO = original.CODPARENTESCO,
                TELEFONO = original.TELEFONO,
                CELULAR = original.CELULAR,
                DIRECCION = original.DIRECCION,
                GRUPOSANGUINEO = original.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = original.CODCIUDADRESIDENCIA,
                EMAIL = original.EMAIL,
                NOMBRE1 = original.NOMBRE1,
                NOMBRE2 = original.NOMBRE2,
                APELLIDO1 = original.APELLIDO1,
                APELLIDO2 = original.APELLIDO2,
                CODESTADOCIVIL = original.CODESTADOCIVIL,
                CODSEXO = original.CODSEXO,
                CODTIPODISCAPACIDAD = original.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = original.CODGRADODISCAPACIDAD,
                CODESTADONOVEDAD = 111,
                FECHASOLICITUD = original.FECHASOLICITUD,
                CODESTADOTRAMITE = original.CODESTADOTRAMITE,
                CODTIPOSOLICITANTE = original.CODTIPOSOLICITANTE,
                FALLOJUDICIAL = original.FALLOJUDICIAL,
                FECHAESTADO = original.FECHAESTADO,
                RESPUESTAHOSVITAL = original.RESPUESTAHOSVITAL,
                SOLICITANTE = original.SOLICITANTE,
                USUARIOASIGNADO = original.USUARIOASIGNADO,
                NUMEROFALLO = original.NUMEROFALLO,
                FECHAFALLO = original.FECHAFALLO,
                CODTERCERO = original.CODTERCERO,
                CODTIPOAFILIADO = original.CODTIPOAFILIADO,
                CODMOTIVO = original.CODMOTIVO,
                MOTIVODESCRIPCION = original.MOTIVODESCRIPCION,
                FECHARESPUESTA = original.FECHARESPUESTA,
                FECHAINICIAL = original.FECHAINICIAL,
                FECHAFINAL = original.FECHAFINAL,
                CODTIPOFALLO = original.CODTIPOFALLO,
                ESCERTIFICADODISCAPACIDAD = original.ESCERTIFICADODISCAPACIDAD,
                FECHAEFECTIVARETIRO = original.FECHAFINAL,
                CODMOTIVORETIROBENEFICIARIO = original.CODMOTIVORETIROBENEFICIARIO,
                CODMOTIVODEVOLUCION = original.CODMOTIVODEVOLUCION,
                MOTIVODEVOLUCIONDESCRIPCION = original.MOTIVODEVOLUCIONDESCRIPCION,
                FECHAINIPROTECCIONLAB = original.FECHAINIPROTECCIONLAB,
                FECHAFINPROTECCIONLAB = original.FECHAFINPROTECCIONLAB,
                CODSOLICITANTE = original.CODSOLICITANTE,
                ORDENPRIORIDAD = original.ORDENPRIORIDAD,
                NUEVOCODTIPOAFILIADO = original.NUEVOCODTIPOAFILIADO,
            };
            // SaveChangesAsync also writes any other pending tracked changes on that context.
            // Inside TransaccionSiguientePaso this is _fmContexto, so the insert falls within that
            // transaction.
            contexto.Novedad_MFM.Add(nuevaNovedadRetiro);
            await contexto.SaveChangesAsync();

        }
        #endregion
        #region PK_WEB_PARTICULAR

        public async Task<decimal> TraerCodAfiliado(string numeroDocumento, decimal? codTipoDocumento)
        {
            // The column is aliased "Value" because SqlQuery over a scalar type reads a column of
            // that name. Document numbers match case-insensitively, a null document type matches
            // any type, and only affiliate types 1 to 3 with no FECHARETIRO qualify. With no ORDER
            // BY, which of several matches is returned is not fixed.
            var resultado = await _fmContexto.Database
                .SqlQuery<decimal?>($@"
                    SELECT A.CODAFILIADO AS ""Value""
                    FROM AFILIADO_MFM A
                    WHERE UPPER(A.NUMERODOCUMENTO) = UPPER({numeroDocumento})
                    AND ({codTipoDocumento} IS NULL OR A.CODTIPODOCUMENTO = {codTipoDocumento})
                    AND A.CODTIPOAFILIADO IN (1, 2, 3)
                    AND A.FECHARETIRO IS NULL
                ")
                .FirstOrDefaultAsync();

            // No matching affiliate gives 0 rather than null.
            return resultado ?? 0;
        }

        #endregion

        #region Metodos Varios Carga
        public string TraerPaisXCiudad(decimal codCiudad)
        {
            string pais = "";

            // Returns CIUDADEXT for the city, or an empty string when no city has that code.
            var result = _fmContexto.Ciudad_MPP.FirstOrDefault(x => x.CODCIUDAD == codCiudad);
            if (result != null)
                pais = result.CIUDADEXT;

            return pais;
        }

        public ZonaCiudad_MH ObtenerZonaCiudad(decimal codCiudad)
        {
            // Joins through CODZONACIUDAD to find the city's zone. FirstOrDefault returns null
            // when the city is unknown or has no zone.
            var query = from zc in _fmContexto.ZonaCiudad_MH
                        join c in _fmContexto.Ciudad_MH on zc.CODZONACIUDAD equals c.CODZONACIUDAD
                        where c.CODCIUDAD == codCiudad
                        select zc;

            return query.FirstOrDefault();
        }
        #endregion

    }
}
