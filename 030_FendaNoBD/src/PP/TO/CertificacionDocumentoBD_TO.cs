/*
 * Manages the documents attached to a certification through two access paths. The Entity Framework
 * certification context looks up, adds, deletes and flags single document records, while a
 * separate Oracle connection runs the listing query through Dapper. Eliminar and
 * ActualizarEsValido find the record through Seleccionar and commit with SaveChanges on that same
 * context.
 */
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.PP.TO;
using Dapper;
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FendaNo.BD.PP.TO
{
    public class CertificacionDocumentoBD_TO : BaseBD
    {
        private BDContextoCertificacion_TO _contexto;
        private readonly IDbConnection _dbConnection;

        public CertificacionDocumentoBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.BDContextoCertificacion_TO;
            _dbConnection = new OracleConnection(motor.CadenaConexionBDContextoCertificacionTO);
        }


        public CertificacionDocumentos_MPP_TO Seleccionar(decimal codCertificacion, decimal codTipoDocumento)
        {
            // Matches on both the certification code and the document type code, and yields null
            // when no record exists; the methods below treat that as nothing to do.
            return _contexto.CertificacionDocumentos_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCertificacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        public List<CertificacionDocumento_TO> CargarDocumentos(decimal codCertificacion)
        {
             // The LEFT JOIN keeps document types that have no stored file, leaving name, path and
             // validity null and EXISTE at 0; a stored document sets EXISTE to 1.
             var sql = @"SELECT
                   CE.CODCERTIFICACION,
                   TT.CODTIPODOCUMENTOPRE,
                   TP.TIPODOCUMENTOPRE,
                   TT.ESOBLIGATORIO,
                   CD.NOMBREORIGINAL,
                   CD.RUTA,
                   CD.ESVALIDO,
                   CASE WHEN CD.CODCERTIFICACION IS NOT NULL THEN 1 ELSE 0 END EXISTE,
                   TP.OBSERVACIONES
                FROM TDOCUMENTOXCERTIFICACION_TPP TT
                INNER JOIN TIPODOCUMENTOPRE_TPE TP on TP.CODTIPODOCUMENTOPRE = TT.CODTIPODOCUMENTOPRE
                INNER JOIN CERTIFICACION_TPP CE on CE.CODCERTIFICACION = :codCertificacion
                LEFT JOIN CERTIFICACIONDOCUMENTO_TPP CD on TP.CODTIPODOCUMENTOPRE = CD.CODTIPODOCUMENTOPRE AND CD.CODCERTIFICACION = CE.CODCERTIFICACION
            ";
            // Dapper binds the anonymous object's property to the :codCertificacion parameter and
            // maps each column onto the property of the same name.
            var consulta = _dbConnection.Query<CertificacionDocumento_TO>(sql, new { codCertificacion }).ToList();
            return consulta;
        }

        public void Insertar(CertificacionDocumentos_MPP_TO modelo)
        {
            _contexto.CertificacionDocumentos_MPP.Add(modelo);
            _contexto.SaveChanges();
        }

        public void Eliminar(decimal codCertificacion, decimal codTipoDocumento)
        {
            var modelo = Seleccionar(codCertificacion, codTipoDocumento);
            if (modelo != null)
            {
                _contexto.CertificacionDocumentos_MPP.Remove(modelo);
                _contexto.SaveChanges();
            }
        }

        public void ActualizarEsValido(decimal codCertificacion, decimal codTipoDocumento, string esValido)
        {
            var modelo = Seleccionar(codCertificacion, codTipoDocumento);
            if (modelo == null)
                return;
            // The entity came from the tracked context, so setting the field and calling
            // SaveChanges is enough to persist the new value.
            modelo.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }
    }
}
