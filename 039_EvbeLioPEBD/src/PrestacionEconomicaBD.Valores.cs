/*
 * Reads and writes the records behind an economic benefit request through the shared context
 * `_contexto` and the `Motor` helper: education beneficiaries, alias detail rows, bank and housing
 * data, and the liquidation values stored on the benefit record. Three queue checks build ROWNUM
 * queries over views filtered by the certificate's entity, and optionally its user, to tell
 * whether another request is ahead of the given one. Each write calls SaveChanges right away, so
 * every method commits on its own. `LimpiarValores` can commit up to three times in sequence.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE.PEParticular;
using EvbeLio.CL.Modelo;
using FendaNo.Modelo.PE;
using FNA_MCL = EvbeLio.CL.Modelo.FNA_MCL;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionEconomicaBD : EVROLIN.HG.BD.BaseBD
    {

        /// <summary>
        /// Does nothing when no beneficiary row has this code, so callers get no signal that
        /// nothing was updated.
        /// </summary>
        public void ActualizarPorcentaje(decimal codBeneficiarioSolicitud, decimal porcentaje)
        {
            var beneficiario = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODBENEFICIARIOSOLICITUD == codBeneficiarioSolicitud);
            if (beneficiario != null)
            {
                beneficiario.PORCENTAJE = porcentaje;
                _contexto.SaveChanges();
            }
        }

        public BeneficiarioEducacion SeleccionarBeneficiario(decimal codBeneficiarioSolicitud)
        {
            var beneficiarioEducacion = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODBENEFICIARIOSOLICITUD == codBeneficiarioSolicitud);
            return beneficiarioEducacion;
        }

        /// <summary>
        /// Returns an empty list, not null, when the benefit has no education beneficiaries.
        /// </summary>
        public List<BeneficiarioEducacion> SeleccionarBeneficiarioLista(decimal codPrestacionEconomica)
        {
            List<BeneficiarioEducacion> lstBeneficiarios = _contexto.BeneficiarioEducacion.Where(x=>x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
            return lstBeneficiarios;
        }

        /// <summary>
        /// The employee code is written straight into the SQL text, and the scalar result is turned
        /// into a string with ToString.
        /// </summary>
        public string DireccionEmpleado(decimal codEmpleado)
        {
            string direccion = Motor.LeerEscalar($"SELECT DIRECCION FROM EMPLEADO_TPP WHERE CODEMPLEADO = {codEmpleado}", "").ToString();
            return direccion;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// `O'Brien` becomes `O''Brien`.
        /// </summary>
        private static string EscaparTextoSql(object valor)
        {
            return Convert.ToString(valor).Replace("'", "''");
        }

        /// <summary>
        /// The inner select sorts the view first, and ROWNUM is assigned in the wrapping select, so
        /// REGISTRO is the request's position in that sorted queue.
        /// </summary>
        public bool ExistePrestacionAnteriorXOrden(decimal codPrestacionEconomica, bool validarUsuario)
        {
            string entidad = EscaparTextoSql(Motor.Certificado.Entidad);
            string usuario = EscaparTextoSql(Motor.Certificado.Usuario);
            // P1 picks the given request's position and EXISTS looks for any other request with a
            // lower position. With the queue A, B, C, asking about C returns 1 because A is at 1 <
            // 3. Asking about A returns no row.
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")} EXISTEANTERIOR FROM (
                    SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                    FROM (SELECT * FROM LIQUIDARPRESTACION_VUPE WHERE CODCONEXION = '{entidad}' {(validarUsuario ? "AND USUARIOASIGNADO = '" + usuario + "'" : "")} ORDER BY ORDENMIGRACION, ORDENESTADO, ORDENTRAMITE, ORDENRECURSOREPOSICION, FECHASOLICITUD) T
                ) P1
                WHERE P1.CODPRESTACIONECONOMICA = {codPrestacionEconomica} 
                AND EXISTS (
                    SELECT 1 FROM (
                        SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                        FROM (SELECT * FROM LIQUIDARPRESTACION_VUPE WHERE CODCONEXION = '{entidad}' {(validarUsuario ? "AND USUARIOASIGNADO = '" + usuario + "'" : "")} ORDER BY ORDENMIGRACION, ORDENESTADO, ORDENTRAMITE, ORDENRECURSOREPOSICION, FECHASOLICITUD) T
                    ) P2
                    WHERE P2.CODPRESTACIONECONOMICA <> {codPrestacionEconomica}
                    AND P2.REGISTRO < P1.REGISTRO
                )";

            // When the request is absent from the view or nothing is ahead of it, the query yields
            // no row, FirstOrDefault gives null and the result is false.
            decimal? existeAnterior = _contexto.Database.SqlQuery<decimal?>(consulta).FirstOrDefault();
            return existeAnterior.HasValue && existeAnterior.Value == 1;
        }

        /// <summary>
        /// Same queue check as `ExistePrestacionAnteriorXOrden`, but over the certification view.
        /// It is ordered without ORDENMIGRACION and ORDENRECURSOREPOSICION, and the optional user
        /// filter is on USUARIOCERTIFICADO.
        /// </summary>
        public bool ExisteCertificacionAnteriorXOrden(decimal codPrestacionEconomica, bool validarUsuario)
        {
            string entidad = EscaparTextoSql(Motor.Certificado.Entidad);
            string usuario = EscaparTextoSql(Motor.Certificado.Usuario);
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")} EXISTEANTERIOR FROM (
                    SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                    FROM (SELECT * FROM FILTROCERTIFICACION_VPE FC WHERE FC.CODCONEXION = '{entidad}' {(validarUsuario ? "AND USUARIOCERTIFICADO = '" + usuario + "'" : "")} ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD) T
                ) P1
                WHERE P1.CODPRESTACIONECONOMICA = {codPrestacionEconomica} 
                AND EXISTS (
                    SELECT 1 FROM (
                        SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                        FROM (SELECT * FROM FILTROCERTIFICACION_VPE FC WHERE FC.CODCONEXION = '{entidad}' {(validarUsuario ? "AND USUARIOCERTIFICADO = '" + usuario + "'" : "")} ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD) T
                    ) P2
                    WHERE P2.CODPRESTACIONECONOMICA <> {codPrestacionEconomica}
                    AND P2.REGISTRO < P1.REGISTRO
                )";

            decimal? existeAnterior = _contexto.Database.SqlQuery<decimal?>(consulta).FirstOrDefault();
            return existeAnterior.HasValue && existeAnterior.Value == 1;
        }
        /// <summary>
        /// Same queue check over the document validation view, using the same ordering as the
        /// certification check and filtering the optional user on USUARIODOCUMENTOS.
        /// </summary>
        public bool ExisteValDocumentosAnteriorXOrden(decimal codPrestacionEconomica, bool validarUsuario)
        {
            string entidad = EscaparTextoSql(Motor.Certificado.Entidad);
            string usuario = EscaparTextoSql(Motor.Certificado.Usuario);
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")} EXISTEANTERIOR FROM (
                    SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                    FROM (SELECT * FROM FILTROVALDOCUMENTOS_VPE FVD WHERE FVD.CODCONEXION = '{entidad}' {(validarUsuario ? "AND USUARIODOCUMENTOS = '" + usuario + "'" : "")} ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD) T
                ) P1
                WHERE P1.CODPRESTACIONECONOMICA = {codPrestacionEconomica} 
                AND EXISTS (
                    SELECT 1 FROM (
                        SELECT ROWNUM REGISTRO, T.CODPRESTACIONECONOMICA
                        FROM (SELECT * FROM FILTROVALDOCUMENTOS_VPE FVD WHERE FVD.CODCONEXION = '{entidad}' {(validarUsuario ? "AND USUARIODOCUMENTOS = '" + usuario + "'" : "")} ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD) T
                    ) P2
                    WHERE P2.CODPRESTACIONECONOMICA <> {codPrestacionEconomica}
                    AND P2.REGISTRO < P1.REGISTRO
                )";

            decimal? existeAnterior = _contexto.Database.SqlQuery<decimal?>(consulta).FirstOrDefault();
            return existeAnterior.HasValue && existeAnterior.Value == 1;
        }

        /// <summary>
        /// Overwrites all liquidation amounts with the given values, nulls included, and stamps
        /// FECHALIQUIDACION with the server's local time.
        /// </summary>
        public void ActualizarValores(decimal codPrestacionEconomica, decimal? valorPrestacion, decimal? valorPago, string valores, decimal? valorEmbargos)
        {
            // Loads the tracked benefit record so the assignments below are picked up by
            // SaveChanges.
            PrestacionEconomica_MPE prestacionEco = Seleccionar(codPrestacionEconomica);
            prestacionEco.VALOR = valorPrestacion;
            prestacionEco.VALORPAGO = valorPago;
            prestacionEco.VALORES = valores;
            prestacionEco.FECHALIQUIDACION = DateTime.Now;
            prestacionEco.VALOREMBARGOS = valorEmbargos;
            _contexto.SaveChanges();
        }

        public void ActualizarValorGalbedex(decimal codPrestacionEconomica, decimal? valorGalbedex)
        {
            PrestacionEconomica_MPE prestacionEco = Seleccionar(codPrestacionEconomica);
            prestacionEco.VALORFOMAG = valorGalbedex;
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Undoes a liquidation. It clears the amounts, removes a discount row, then removes the
        /// FNA records linked to this benefit. FECHALIQUIDACION, VALOREMBARGOS and VALORFOMAG are
        /// left as they are.
        /// </summary>
        public void LimpiarValores(decimal codPrestacionEconomica)
        {
            var param = new { codPrestacionEconomica = codPrestacionEconomica };
            PrestacionEconomica_MPE prestacionEco = Seleccionar(param.codPrestacionEconomica);
            prestacionEco.VALOR = null;
            prestacionEco.VALORPAGO = null;
            prestacionEco.VALORES = null;
            // Commits the cleared amounts before the deletions, so a later failure still leaves
            // them cleared.
            _contexto.SaveChanges();

            // Only the first discount row found for the benefit is removed.
            var objPrestacionDescuento = _contexto.PrestacionDescuento_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == param.codPrestacionEconomica);
            if (objPrestacionDescuento != null)
            {
                _contexto.PrestacionDescuento_MPE.Remove(objPrestacionDescuento);
                _contexto.SaveChanges();
            }

            var prestacionInformacion = _contexto.PrestacionInformacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == param.codPrestacionEconomica);

            // Without the request information there is no document type and number to match FNA
            // records, so the method stops after the earlier commits.
            if (prestacionInformacion == null)
                return;

            // Matches FNA records on document type and number, state 1 and this benefit code. The
            // numeric document number is compared as text against NUMDOCUMENTO.
            List<FNA_MCL> fna_MCLs = _contexto.FNA_MCL.Where(x =>
                        x.CODTIPODOCUMENTO == prestacionInformacion.CODTIPODOCUMENTO &&
                        x.NUMERODOCUMENTO != null && x.NUMERODOCUMENTO.ToString() == prestacionInformacion.NUMDOCUMENTO &&
                        x.CODESTADOFNA != null && x.CODESTADOFNA == 1 &&
                        x.CODPRESTACIONECONOMICA != null && x.CODPRESTACIONECONOMICA == param.codPrestacionEconomica
                ).ToList();

            // Skips the extra commit when nothing matched.
            if (fna_MCLs != null && fna_MCLs.Any())
            {
                _contexto.FNA_MCL.RemoveRange(fna_MCLs);
                _contexto.SaveChanges();
            }
            
        }

        /// <summary>
        /// Returns every detail entry for one alias code, or an empty list when there are none.
        /// </summary>
        public List<AliasNumeroDet_MH> SeleccionarAliasLista(string codAliasNumero)
        {
            List<AliasNumeroDet_MH> lstBeneficiarios = _contexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();
            return lstBeneficiarios;
        }

        /// <summary>
        /// Looks up a single entry by alias code and entry code, returning null when there is no
        /// match.
        /// </summary>
        public AliasNumeroDet_MH SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            var aliasNumero = _contexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
            return aliasNumero;
        }

        /// <summary>
        /// Reads the severance regime code from the teacher row tied to the employee's latest hire
        /// date. If two links share that date, more than one row comes back and the first is used.
        /// If there is none, or the column is null, the result is null.
        /// </summary>
        public decimal? ObtenerCodRegimenCesantias(decimal codEmpleado)
        {
            string consulta = $@"SELECT D.CODREGIMENCESANTIASFG
                FROM DOCENTE_TPP D
                INNER JOIN VINCULACION_TPP V ON D.NUMVINCULACION = V.NUMVINCULACION
                WHERE V.CODEMPLEADO = {codEmpleado}
                AND V.FECHAINGRESOEMPRESA = (
                    SELECT MAX(V2.FECHAINGRESOEMPRESA)
                    FROM VINCULACION_TPP V2
                    WHERE V2.CODEMPLEADO = V.CODEMPLEADO
                )";

            decimal? codRegimenCesantias = _contexto.Database.SqlQuery<decimal?>(consulta).FirstOrDefault();
            return codRegimenCesantias;
        }

        /// <summary>
        /// Adds the bank information and commits at once, so any keys the database generates are
        /// set on the object when the method returns.
        /// </summary>
        public void InsertarInformacionBancariaSolicitud(InformacionBancariaSolicitud_MPE informacionBancariaSolicitud)
        {
            _contexto.InformacionBancariaSolicitud_MPE.Add(informacionBancariaSolicitud);
            _contexto.SaveChanges();
        }

        public void InsertarInformacionVivienda(InformacionVivienda_MPE informacionVivienda)
        {
            _contexto.InformacionVivienda_MPE.Add(informacionVivienda);
            _contexto.SaveChanges();
        }

        public void InsertarInfoBancariaTercero(InfoBancariaTercero_MPE infoBancariaTercero)
        {
            _contexto.InfoBancariaTercero_MPE.Add(infoBancariaTercero);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Assigns the key as the current maximum plus one, e.g. a highest CODBENEFICIARIOSOLICITUD
        /// of 41 gives 42. An empty table starts at 1.
        /// </summary>
        public void InsertarBeneficiarioEducacion(BeneficiarioEducacion beneficiarioEducacion)
        {
            decimal codBeneficiarioSolicitud = 1;
            // Any() is checked first because Max over an empty table cannot yield a value for a
            // non-nullable decimal.
            if (_contexto.BeneficiarioEducacion.Any())
                codBeneficiarioSolicitud = _contexto.BeneficiarioEducacion.Max(x => x.CODBENEFICIARIOSOLICITUD) + 1;

            beneficiarioEducacion.CODBENEFICIARIOSOLICITUD = codBeneficiarioSolicitud;
            _contexto.BeneficiarioEducacion.Add(beneficiarioEducacion);
            _contexto.SaveChanges();
        }
    }
}
