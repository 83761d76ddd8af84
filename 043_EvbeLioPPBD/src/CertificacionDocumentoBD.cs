/*
 * Keeps the documents attached to a certification, keyed by the pair of certification code and
 * document type code. Reads, inserts, deletes and validity changes go through an entity context
 * owned by the instance. The observation update uses the engine's connection, command and
 * parameter helpers and then writes an audit entry. CargarDocumentos lists the document types with
 * their upload state, so a caller can see which types still lack a file.
 */
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CertificacionDocumento = FendaNo.Modelo.PP.TO.CertificacionDocumento_TO;
using CertificacionDocumento_MPP = FendaNo.Modelo.PE.CertificacionDocumento_MPP;

namespace EvbeLio.PP.BD
{
    public class CertificacionDocumentoBD : BaseBD
    {
        private BDContextoCertificacion _contexto;

        public CertificacionDocumentoBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoCertificacion(Motor);
        }

        /// <summary>
        /// Returns the first match for the key pair, or null if there is none. Eliminar and
        /// ActualizarEsValido look up their row through this method.
        /// </summary>
        public CertificacionDocumento_MPP Seleccionar(decimal codCertificacion, decimal codTipoDocumento)
        {
            return _contexto.CertificacionDocumentos_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCertificacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        public List<CertificacionDocumento> CargarDocumentos(decimal codCertificacion)
        {
            // The left join keeps document types that have no upload, with null name, path and
            // validity and EXISTE 0. The inner join on CERTIFICACION_TPP yields no rows at all
            // when the certification code does not exist. The literals 1 and 0 are written through
            // Motor.Sql.ConvNumber.
            var sql = $@"SELECT
                           CE.CODCERTIFICACION,
                           TT.CODTIPODOCUMENTOPRE,
                           TP.TIPODOCUMENTOPRE,
                           TT.ESOBLIGATORIO,
                           CD.NOMBREORIGINAL,
                           CD.RUTA,
                           CD.ESVALIDO,
                           CASE WHEN CD.CODCERTIFICACION IS NOT NULL THEN {Motor.Sql.ConvNumber("1")} ELSE {Motor.Sql.ConvNumber("0")} END EXISTE,
                           TP.OBSERVACIONES
                        FROM TDOCUMENTOXCERTIFICACION_TPP TT
                        INNER JOIN TIPODOCUMENTOPRE_TPE TP on TP.CODTIPODOCUMENTOPRE = TT.CODTIPODOCUMENTOPRE
                        INNER JOIN CERTIFICACION_TPP CE on CE.CODCERTIFICACION = {codCertificacion}
                        LEFT JOIN CERTIFICACIONDOCUMENTO_TPP CD on TP.CODTIPODOCUMENTOPRE = CD.CODTIPODOCUMENTOPRE AND CD.CODCERTIFICACION = CE.CODCERTIFICACION";

            // Result columns are mapped by name onto the properties of CertificacionDocumento_TO.
            var respuesta = _contexto.Database.SqlQuery<CertificacionDocumento>(sql).ToList();
            return respuesta;
        }

        public void Insertar(CertificacionDocumento_MPP modelo)
        {
            _contexto.CertificacionDocumentos_MPP.Add(modelo);
            _contexto.SaveChanges();
        }

        public void Eliminar(decimal codCertificacion, decimal codTipoDocumento)
        {
            var entity = Seleccionar(codCertificacion, codTipoDocumento);
            // A missing row is ignored, so deleting twice is harmless.
            if (entity != null)
            {
                _contexto.CertificacionDocumentos_MPP.Remove(entity);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Guarda la observación del documento cargado de la certificación.
        /// </summary>
        public void ActualizarObservacion(CertificacionDocumento_MPP certificacionDocumento, string observacion)
        {
            // The connection and the command are disposed when the block exits, even if the update
            // throws.
            using (System.Data.IDbConnection cnComando = Motor.CrearConnection())
            using (System.Data.IDbCommand dcComando = Motor.CrearCommand(cnComando))
            {
                // CrearParam binds each value on the command and returns the placeholder text that
                // is joined into the statement. Every row matching both keys gets the new
                // observation.
                dcComando.CommandText = "UPDATE CERTIFICACIONDOCUMENTO_TPP SET OBSERVACION = " + Motor.CrearParam(dcComando, "OBSERVACION", observacion)
                    + " WHERE CODCERTIFICACION = " + Motor.CrearParam(dcComando, "CODCERTIFICACION", certificacionDocumento.CODCERTIFICACION)
                    + " AND CODTIPODOCUMENTOPRE = " + Motor.CrearParam(dcComando, "CODTIPODOCUMENTOPRE", certificacionDocumento.CODTIPODOCUMENTOPRE);
                Motor.EjecutarNoQuery(dcComando);
            }
            // Reached only if the update did not throw. It logs action "U" with the keys and the
            // new observation serialized as JSON.
            Motor.Auditoria.Pista("PP", "CertificacionDocumento", "U", Motor.Auditoria.SerializarObjetoJson(new { certificacionDocumento.CODCERTIFICACION, certificacionDocumento.CODTIPODOCUMENTOPRE, observacion }));
        }

        public void ActualizarEsValido(decimal codCertificacion, decimal codTipoDocumento, string esValido)
        {
            // The row must exist. The result is used directly, unlike in Eliminar, and the tracked
            // change is written by SaveChanges.
            var entity = Seleccionar(codCertificacion, codTipoDocumento);
            entity.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }
    }
}
