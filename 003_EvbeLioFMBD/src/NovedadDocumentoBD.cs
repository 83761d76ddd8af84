/*
 * Loads, reads, inserts and deletes the documents attached to a novedad record, along with their
 * observation rows. The listing methods use raw SQL through the context's Database.SqlQuery. They
 * join the document types configured for a novedad type or phase with whichever documents have
 * been stored, and mark each row with EXISTE. Single-row lookups and all writes go through the
 * context's DbSets, and each write calls SaveChanges as soon as it changes the context. One
 * FMContexto, built from the base class's Motor, is shared by every method of an instance until
 * Dispose releases it.
 */
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using NovedadDocumento = FendaNo.Modelo.FM.NovedadDocumento;
using NovedadDocumentoObs_MFM = FendaNo.Modelo.FM.NovedadDocumentoObs_MFM;
using NovedadDocumento_MFM = FendaNo.Modelo.FM.NovedadDocumento_MFM;

namespace EvbeLio.FM.BD
{
    public class NovedadDocumentoBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Created once in the constructor and used by every query and write of this instance, so
        /// entities read here stay tracked by the same context that later removes them.
        /// </summary>
        private FMContexto _contexto;

        public NovedadDocumentoBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            _contexto = new FMContexto(Motor);
        }

        /// <summary>
        /// The context is disposed only on the managed path, but the reference is cleared in both
        /// paths, so any later call on this instance throws a NullReferenceException instead of
        /// reusing a disposed context.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                _contexto.Dispose();
            }

            _contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cargar documentos.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <returns>documentos cargados.</returns>
        public List<NovedadDocumento> CargarDocumentos(decimal codNovedad)
        {
            // Rounding through Int64 writes the id into the SQL text as a whole number with no
            // fractional part or culture-specific separator. For example, 12.7 becomes 13, and
            // 12.5 becomes 12 because Convert rounds half to even.
            decimal idNovedad = Convert.ToDecimal(Convert.ToInt64(codNovedad));
            // Lists every document type configured for the novedad's type, left-joined to the
            // stored document. ND columns are null and EXISTE is 0 when nothing is stored. If the
            // novedad does not exist, the inner join yields no rows and the list is empty. Unlike
            // the other queries, the id here is inlined rather than passed as a parameter.
            string queryString = string.Format(
            @"
SELECT
N.CODNOVEDAD
, TT.CODTIPODOCUMENTO
, TD.TIPODOCUMENTO
, TT.ESOBLIGATORIO
, ND.NOMBREORIGINAL
, ND.RUTA
, ND.ESVALIDO
, CASE WHEN ND.CODNOVEDAD IS NOT NULL THEN {0} ELSE {1} END EXISTE
, TD.OBSERVACIONES
FROM TDOCUMENTOXTNOVEDAD_TFM TT
INNER JOIN TIPODOCUMENTO_TFM TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
INNER JOIN NOVEDAD_TFM N ON N.CODNOVEDAD = {2}
LEFT JOIN NOVEDADDOCUMENTO_TFM ND ON ND.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND ND.CODNOVEDAD = N.CODNOVEDAD
WHERE TT.CODTIPONOVEDAD = N.CODTIPONOVEDAD",
           Motor.Sql.ConvNumber("1"), Motor.Sql.ConvNumber("0"), //No quitar los espacios de la cadena.
           idNovedad);
            // Columns are mapped to NovedadDocumento properties by name, and ToList runs the query
            // at once.
            var res = this._contexto.Database.SqlQuery<NovedadDocumento>(queryString).ToList();
            return res;
        }

        /// <summary>
        /// Cargar documentos filtrados por fase.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="fase">Fase.</param>
        /// <returns>documentos cargados.</returns>
        public List<NovedadDocumento> CargarDocumentos(decimal codNovedad, decimal fase)
        {
            // Each CrearParamEF call adds its value to this list and returns the text placed in
            // the SQL; the same list is then passed with the query.
            var param = new List<object>();
            // Same result shape as the single-argument overload, further restricted to document
            // types whose TT.FASE equals the given phase.
            var queryString =
            $@"
SELECT
N.CODNOVEDAD
, TT.CODTIPODOCUMENTO
, TD.TIPODOCUMENTO
, TT.ESOBLIGATORIO
, ND.NOMBREORIGINAL
, ND.RUTA
, ND.ESVALIDO
, CASE WHEN ND.CODNOVEDAD IS NOT NULL THEN {Motor.Sql.ConvNumber("1")} ELSE {Motor.Sql.ConvNumber("0")} END EXISTE
, TD.OBSERVACIONES
FROM TDOCUMENTOXTNOVEDAD_TFM TT
INNER JOIN TIPODOCUMENTO_TFM TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
INNER JOIN NOVEDAD_TFM N ON N.CODNOVEDAD = {Motor.CrearParamEF(param, codNovedad)}
LEFT JOIN NOVEDADDOCUMENTO_TFM ND ON ND.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND ND.CODNOVEDAD = N.CODNOVEDAD
WHERE TT.CODTIPONOVEDAD = N.CODTIPONOVEDAD
AND TT.FASE = {Motor.CrearParamEF(param, fase)}";
            var res = this._contexto.Database.SqlQuery<NovedadDocumento>(queryString, param.ToArray()).ToList();
            return res;
        }

        /// <summary>
        /// Cargar documentos filtrados por fase.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="fase">Fase.</param>
        /// <returns>documentos cargados.</returns>
        public List<DocumentoNovMensPago> CargarDocumentosMensualidad(decimal codNovedad, decimal fase, string periodoPago)
        {
            var param = new List<object>();
            // Reads the monthly payment document table instead. The period condition sits inside
            // the ON clause, so types with no document for that period still appear with EXISTE 0.
            // There is no CODTIPONOVEDAD filter, so a document type appears once for each novedad
            // type that lists it in this phase.
            var queryString =
            $@"
SELECT
N.CODNOVEDAD
, TT.CODTIPODOCUMENTO
, ND.PERIODOPAGO
, TD.TIPODOCUMENTO
, TT.ESOBLIGATORIO
, ND.NOMBREORIGINAL
, ND.RUTA
, ND.ESVALIDO
, CASE WHEN ND.CODNOVEDAD IS NOT NULL THEN {Motor.Sql.ConvNumber("1")} ELSE {Motor.Sql.ConvNumber("0")} END EXISTE
, TD.OBSERVACIONES
FROM TDOCUMENTOXTNOVEDAD_TFM TT
INNER JOIN TIPODOCUMENTO_TFM TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
INNER JOIN NOVEDAD_TFM N ON N.CODNOVEDAD = {Motor.CrearParamEF(param, codNovedad)}
LEFT JOIN DOCUMENTONOVMENSPAGO_TFM ND ON (ND.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND ND.CODNOVEDAD = N.CODNOVEDAD AND ND.PERIODOPAGO = {Motor.CrearParamEF(param, periodoPago)}) 
WHERE TT.FASE = {Motor.CrearParamEF(param, fase)}";

            var res = this._contexto.Database.SqlQuery<DocumentoNovMensPago>(queryString, param.ToArray()).ToList();
            return res;
        }

        /// <summary>
        /// Cargar documentos filtrados por fase.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="periodoPago">Periodo de pago.</param>
        /// <param name="consecutivo">Consecutivo.</param>
        /// <returns>documentos cargados.</returns>
        public List<DocumentoNovMensPago> CargarDocumentosPago(decimal codNovedad, string periodoPago, decimal consecutivo)
        {
            // cant records whether the first row of the phase 4 query has a stored file, and
            // decides with consecutivo whether the fallback query replaces the result.
            var param = new List<object>();
            var cant = 0;
            var queryString = "";
            // Phase 4 documents for the given period, with the same shape as
            // CargarDocumentosMensualidad but with the phase fixed in the SQL.
            queryString = $@"
  SELECT
  N.CODNOVEDAD
  , TT.CODTIPODOCUMENTO
  , ND.PERIODOPAGO
  , TD.TIPODOCUMENTO
  , TT.ESOBLIGATORIO
  , ND.NOMBREORIGINAL
  , ND.RUTA
  , ND.ESVALIDO
  , CASE WHEN ND.CODNOVEDAD IS NOT NULL THEN {Motor.Sql.ConvNumber("1")} ELSE {Motor.Sql.ConvNumber("0")} END EXISTE
  , TD.OBSERVACIONES
  FROM TDOCUMENTOXTNOVEDAD_TFM TT
  INNER JOIN TIPODOCUMENTO_TFM TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
  INNER JOIN NOVEDAD_TFM N ON N.CODNOVEDAD = {Motor.CrearParamEF(param, codNovedad)}
  LEFT JOIN DOCUMENTONOVMENSPAGO_TFM ND ON (ND.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND ND.CODNOVEDAD = N.CODNOVEDAD AND ND.PERIODOPAGO = {Motor.CrearParamEF(param, periodoPago)})
  WHERE TT.FASE = 4";
            var res = this._contexto.Database.SqlQuery<DocumentoNovMensPago>(queryString, param.ToArray()).ToList();

            if (res.Count > 0)
            {
                // Only the first row is checked, and the query has no ORDER BY, so which row that
                // is depends on the database.
                cant = string.IsNullOrEmpty(res.FirstOrDefault().NombreOriginal) ? 0 : 1;
            }

            // Falls back when the period query returned nothing, or when consecutivo is 1 and the
            // first row has no file. With consecutivo 1 and a null NombreOriginal the fallback
            // runs; with consecutivo 2 the period rows are kept.
            if (res.Count == 0 || (cant == 0 && consecutivo == 1))
            {
                // A fresh list is used because the fallback query has its own single placeholder
                // for codNovedad.
                param = new List<object>();
                // Reads the general NOVEDADDOCUMENTO_TFM table for document type 39 only, within
                // the novedad's type and with no phase filter. It labels PERIODOPAGO as 'N/A' so
                // rows fit the DocumentoNovMensPago shape.
                queryString = @"
SELECT
N.CODNOVEDAD
, TT.CODTIPODOCUMENTO
, 'N/A' AS PERIODOPAGO
, TD.TIPODOCUMENTO
, TT.ESOBLIGATORIO
, ND.NOMBREORIGINAL
, ND.RUTA
, ND.ESVALIDO
, CASE WHEN ND.CODNOVEDAD IS NOT NULL THEN " + Motor.Sql.ConvNumber("1") + @" ELSE " + Motor.Sql.ConvNumber("0") + @" END EXISTE
, TD.OBSERVACIONES
FROM TDOCUMENTOXTNOVEDAD_TFM TT
INNER JOIN TIPODOCUMENTO_TFM TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
INNER JOIN NOVEDAD_TFM N ON N.CODNOVEDAD = " + Motor.CrearParamEF(param, codNovedad) + @"
LEFT JOIN NOVEDADDOCUMENTO_TFM ND ON ND.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND ND.CODNOVEDAD = N.CODNOVEDAD
WHERE TT.CODTIPONOVEDAD = N.CODTIPONOVEDAD AND  TD.CODTIPODOCUMENTO = 39";
                // The fallback result replaces the period result entirely, even when it is empty.
                res = this._contexto.Database.SqlQuery<DocumentoNovMensPago>(queryString, param.ToArray()).ToList();
            }
            return res;
        }

        /// <summary>
        /// Seleccionar novedad documento.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="codTipoDocumento">Codigo de tipo documento.</param>
        /// <returns>Objeto novedad documento.</returns>
        public NovedadDocumento_MFM Seleccionar(decimal codNovedad, decimal codTipoDocumento)
        {
            // Returns null when no document of that type is stored for the novedad.
            var res = this._contexto.NovedadDocumento_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad && x.CODTIPODOCUMENTO == codTipoDocumento);
            return res;
        }

        /// <summary>
        /// Seleccionar novedad documento.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="codTipoDocumento">Codigo de tipo documento.</param>
        /// <returns>Objeto novedad documento.</returns>
        public DocumentoNovMensPago_MFM SeleccionarDocMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            // The period must match exactly as a string; null is returned when no row matches.
            var res = this._contexto.DocumentoNovMensPago_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad && x.CODTIPODOCUMENTO == codTipoDocumento && x.PERIODOPAGO == periodoPago);
            return res;
        }

        /// <summary>
        /// Seleccionar novedad documento.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="codTipoDocumento">Codigo de tipo documento.</param>
        /// <returns>Objeto novedad documento.</returns>
        public DocumentoNovMensPago_MFM SeleccionarDocMP2(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            // Both tables are read. A general document for the type takes priority over the
            // period-specific one.
            var Novedasdoc = this._contexto.DocumentoNovMensPago_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad && x.CODTIPODOCUMENTO == codTipoDocumento && x.PERIODOPAGO == periodoPago);
            var res = this._contexto.NovedadDocumento_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad && x.CODTIPODOCUMENTO == codTipoDocumento);

            if (res != null)
            {
                // The returned object is a new copy marked valid with an empty period. It is not
                // added to the context, so saving changes does not write it.
                Novedasdoc = new DocumentoNovMensPago_MFM
                {
                    CODNOVEDAD = res.CODNOVEDAD,
                    CODTIPODOCUMENTO = res.CODTIPODOCUMENTO,
                    ESVALIDO = "S",
                    NOMBRE = res.NOMBRE,
                    NOMBREORIGINAL = res.NOMBREORIGINAL,
                    RUTA = res.RUTA,
                    PERIODOPAGO = ""

                };
            }
            // Without a general document, this is the period-specific row or null.
            return Novedasdoc;
        }

        /// <summary>
        /// Obtener consecutivo observaciones.
        /// </summary>
        /// <returns>El consecutivo.</returns>
        public decimal ObtenerConsecutivoObservaciones()
        {
            // The next key is the current maximum plus one, or 1 when the table is empty. For
            // example, a maximum of 41 gives 42. The Any check avoids calling Max on an empty set,
            // which throws.
            decimal res = 0;

            if (this._contexto.NovedadDocumentoObs_MFM.Any())
            {
                res = this._contexto.NovedadDocumentoObs_MFM.Max(x => x.CODNOVEDADDOCUMENTOOBS);
            }

            return res + 1;
        }

        /// <summary>
        /// Seleccionar novedad documento observaciones.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="codTipoDocumento">Codigo tipo documento.</param>
        /// <returns>Objeto novedad documento.</returns>
        public List<NovedadDocumentoObs_MFM> SeleccionarObservaciones(decimal codNovedad, decimal codTipoDocumento)
        {
            var res = new List<NovedadDocumentoObs_MFM>();
            // The query is built but not run here. Any and ToList each send their own query to the
            // database.
            IQueryable<NovedadDocumentoObs_MFM> queryable = this._contexto.NovedadDocumentoObs_MFM.Where(x => x.CODNOVEDAD == codNovedad && x.CODTIPODOCUMENTO == codTipoDocumento);

            if (queryable.Any())
            {
                return queryable != null ? queryable.ToList() : null;
            }

            // An empty list, not null, is returned when no observations match.
            return res;
        }

        /// <summary>
        /// Seleccionar novedad documento observaciones.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="codTipoDocumento">Codigo tipo documento.</param>
        /// <returns>Objeto novedad documento.</returns>
        public List<NovedadDocumentoObs_MFM> SeleccionarObservacionesMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            // Returns an empty list when nothing matches novedad, type and period.
            var query = this._contexto.NovedadDocumentoObs_MFM.Where(x => x.CODNOVEDAD == codNovedad && x.CODTIPODOCUMENTO == codTipoDocumento && x.PERIODOPAGO == periodoPago).ToList();
            return query;
        }

        /// <summary>
        /// Insertar novedad documento.
        /// </summary>
        /// <param name="modelo">modelo novedad documento.</param>
        public void Insertar(NovedadDocumento_MFM modelo)
        {
            // The caller supplies the key values. The row is committed immediately.
            this._contexto.NovedadDocumento_MFM.Add(modelo);
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Insertar novedad documento.
        /// </summary>
        /// <param name="modelo">modelo novedad documento.</param>
        public void InsertarDocMensPago(DocumentoNovMensPago_MFM modelo)
        {
            // Committed immediately, like Insertar, with the key values the caller set on the
            // model.
            this._contexto.DocumentoNovMensPago_MFM.Add(modelo);
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Insertar novedad documento observaciones.
        /// </summary>
        /// <param name="modelo">Objeto novedad documento observaciones.</param>
        public void InsertarObservaciones(NovedadDocumentoObs_MFM modelo)
        {
            // The key, timestamp and user are overwritten here, so values the caller set for them
            // are ignored. The key comes from a separate read made before the insert.
            modelo.CODNOVEDADDOCUMENTOOBS = this.ObtenerConsecutivoObservaciones();
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = this.Motor.Certificado.Usuario;

            this._contexto.NovedadDocumentoObs_MFM.Add(modelo);
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Eliminar novedad documento.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="codTipoDocumento">Codigo tipo documento.</param>
        public void Eliminar(decimal codNovedad, decimal codTipoDocumento)
        {
            // Nothing happens when no document of that type exists.
            var res = this.Seleccionar(codNovedad, codTipoDocumento);

            if (res != null)
            {
                this._contexto.NovedadDocumento_MFM.Remove(res);
                this._contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Eliminar novedad documento.
        /// </summary>
        /// <param name="codNovedad">Codigo novedad.</param>
        /// <param name="codTipoDocumento">Codigo tipo documento.</param>
        public void EliminarMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            // Removes the period-specific document first and then the general document of the same
            // type. Each removal runs its own SaveChanges, so the first can stay committed if the
            // second fails.
            var res = this.SeleccionarDocMP(codNovedad, codTipoDocumento, periodoPago);

            if (res != null)
            {
                this._contexto.DocumentoNovMensPago_MFM.Remove(res);
                this._contexto.SaveChanges();
            }

            var res1 = this.Seleccionar(codNovedad, codTipoDocumento);

            if (res1 != null)
            {
                this._contexto.NovedadDocumento_MFM.Remove(res1);
                this._contexto.SaveChanges();
            }
        }
    }
}
