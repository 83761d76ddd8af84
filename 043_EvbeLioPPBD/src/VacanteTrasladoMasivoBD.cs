/*
 * Keeps rows of the VacanteTrasladoMasivo_TPP table, keyed by CodTrasladoMasivo, CodDependencia,
 * CodAreaEducativa and CodNivelDicta, with permission checks and audit trails. The constructor
 * builds fixed insert, update, delete and select commands on one shared connection. Each write
 * method calls Motor.Seguridad.Permiso first, then fills its command's parameters. It reloads the
 * row through the audit overload of Seleccionar and serializes it to JSON for
 * Motor.Auditoria.Pista. Reads for callers go into a separate dataset exposed by DataSource, so
 * audit reloads never overwrite what a caller has loaded.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    public class VacanteTrasladoMasivoBD: BaseBD
    {
        /// <summary>
        /// Holds the rows loaded by the four-argument Seleccionar, which are returned by
        /// DataSource.
        /// </summary>
        VacanteTrasladoMasivoDs dsVacanteTrasladoMasivo;
        /// <summary>
        /// Holds only the audit snapshots taken by the five-argument Seleccionar, kept apart so
        /// that writes do not replace the caller's data in dsVacanteTrasladoMasivo.
        /// </summary>
        VacanteTrasladoMasivoDs dsVacanteTrasladoMasivoAuditoria;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        IDbCommand dcSelFiltro;
        IDbConnection cnBD;
        IDbDataAdapter daDatos;
        IDbDataAdapter daFiltro;
        VacanteTrasladoMasivoFltDs dsFiltro;

        /// <summary>
        /// All four commands are created on cnBD, and each CrearParam call gets the command whose
        /// SQL text it is spliced into, so each placeholder belongs to that command.
        /// </summary>
        public VacanteTrasladoMasivoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsVacanteTrasladoMasivo = new VacanteTrasladoMasivoDs();
            dsVacanteTrasladoMasivoAuditoria = new VacanteTrasladoMasivoDs();
            dsFiltro = new VacanteTrasladoMasivoFltDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            // daDatos wraps dcSel, so every CargarDatos through it runs the select with whatever
            // key values were last set on dcSel.
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcIns.CommandText = @"Insert into VacanteTrasladoMasivo_TPP"+
                "(CodTrasladoMasivo,CodDependencia,CodAreaEducativa,CodNivelDicta,NumVacantesTotales,CodCentroCosto,CodCiudadUbicacionLaboral)"+
                " values(" +
                    Motor.CrearParam(dcIns, "CodTrasladoMasivo") + "," +
                    Motor.CrearParam(dcIns, "CodDependencia")+ "," +
                    Motor.CrearParam(dcIns, "CodAreaEducativa")+ "," +
                    Motor.CrearParam(dcIns, "CodNivelDicta")+ "," +
                    Motor.CrearParam(dcIns, "NumVacantesTotales")+ "," +
                    Motor.CrearParam(dcIns, "CodCentroCosto") + ","  +
                    Motor.CrearParam(dcIns, "CodCiudadUbicacionLaboral") +
                ")";
            // Only the three non-key columns are updated; the four key columns appear only in the
            // where clause, so this command cannot change a row's key.
            dcUpd.CommandText = "Update VacanteTrasladoMasivo_TPP "+
                "set NumVacantesTotales=" + Motor.CrearParam(dcUpd, "NumVacantesTotales") + "," +
				"CodCentroCosto="+ Motor.CrearParam(dcUpd, "CodCentroCosto") + "," +
				"CodCiudadUbicacionLaboral="+ Motor.CrearParam(dcUpd, "CodCiudadUbicacionLaboral") +
				" where  CodTrasladoMasivo=" + Motor.CrearParam(dcUpd, "CodTrasladoMasivo") +
				" And CodDependencia=" + Motor.CrearParam(dcUpd, "CodDependencia") +
				" And CodAreaEducativa=" + Motor.CrearParam(dcUpd, "CodAreaEducativa") +
				" And CodNivelDicta=" + Motor.CrearParam(dcUpd, "CodNivelDicta") + "";

            dcDel.CommandText = "Delete from VacanteTrasladoMasivo_TPP "+
                " where  CodTrasladoMasivo=" + Motor.CrearParam(dcDel, "CodTrasladoMasivo")+ 
				" And CodDependencia=" + Motor.CrearParam(dcDel, "CodDependencia")+ 
				" And CodAreaEducativa=" + Motor.CrearParam(dcDel, "CodAreaEducativa")+ 
				" And CodNivelDicta=" + Motor.CrearParam(dcDel, "CodNivelDicta")+ "";

            dcSel.CommandText = "Select CodTrasladoMasivo,CodDependencia,CodAreaEducativa,CodNivelDicta,NumVacantesTotales,CodCentroCosto,CodCiudadUbicacionLaboral "+
                " from VacanteTrasladoMasivo_TPP "+
                " where  CodTrasladoMasivo=" + Motor.CrearParam(dcSel, "CodTrasladoMasivo") + 
				" And CodDependencia=" + Motor.CrearParam(dcSel, "CodDependencia") + 
				" And CodAreaEducativa=" + Motor.CrearParam(dcSel, "CodAreaEducativa") + 
				" And CodNivelDicta=" + Motor.CrearParam(dcSel, "CodNivelDicta") + "";
        }

        /// <summary>
        /// Owned objects are disposed only when disposing is true, but the fields are set to null
        /// in both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsVacanteTrasladoMasivo.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsVacanteTrasladoMasivo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Arguments are bound to dcIns in the same order as the insert's column list, though
        /// binding is by name through ValorParam.
        /// </summary>
        public void Insertar(decimal CodTrasladoMasivo, String CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta, decimal NumVacantesTotales, String CodCentroCosto, decimal CodCiudadUbicacionLaboral)
        {
            Motor.Seguridad.Permiso("VacanteTrasladoMasivo", "I");
            Motor.ValorParam(dcIns, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.ValorParam(dcIns, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcIns, "CodAreaEducativa", CodAreaEducativa);
            Motor.ValorParam(dcIns, "CodNivelDicta", CodNivelDicta);
            Motor.ValorParam(dcIns, "NumVacantesTotales", NumVacantesTotales);
            Motor.ValorParam(dcIns, "CodCentroCosto", CodCentroCosto);
            Motor.ValorParam(dcIns, "CodCiudadUbicacionLaboral", CodCiudadUbicacionLaboral);
            Motor.EjecutarNoQuery(dcIns);


            // Reloads the inserted row after the insert, so the audit entry records the values as
            // they were stored by the database.
            Seleccionar(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta, true);
            String strAuditoria = Motor.Auditoria.SerializarJson(dsVacanteTrasladoMasivoAuditoria.Tables["VacanteTrasladoMasivo_TPP"]);
            Motor.Auditoria.Pista("PP", "VacanteTrasladoMasivo", "I", strAuditoria);

        }

        /// <summary>
        /// The parameters of dcUpd are set before the snapshot; this is harmless because the
        /// snapshot runs through dcSel, a separate command.
        /// </summary>
        public void Actualizar(decimal CodTrasladoMasivo, String CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta, decimal NumVacantesTotales, String CodCentroCosto, decimal CodCiudadUbicacionLaboral)
        {
            Motor.Seguridad.Permiso("VacanteTrasladoMasivo", "U");
            Motor.ValorParam(dcUpd, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.ValorParam(dcUpd, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcUpd, "CodAreaEducativa", CodAreaEducativa);
            Motor.ValorParam(dcUpd, "CodNivelDicta", CodNivelDicta);
            Motor.ValorParam(dcUpd, "NumVacantesTotales", NumVacantesTotales);
            Motor.ValorParam(dcUpd, "CodCentroCosto", CodCentroCosto);
            Motor.ValorParam(dcUpd, "CodCiudadUbicacionLaboral", CodCiudadUbicacionLaboral);
        

            // Must run before EjecutarNoQuery so that strAuditoriaAntes holds the row's values
            // before the change; moving it after would log identical before and after images.
            Seleccionar(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta, true);
            String strAuditoriaAntes = Motor.Auditoria.SerializarJson(dsVacanteTrasladoMasivoAuditoria.Tables["VacanteTrasladoMasivo_TPP"]);

            Motor.EjecutarNoQuery(dcUpd);

            Seleccionar(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta, true);
            String strAuditoriaDespues = Motor.Auditoria.SerializarJson(dsVacanteTrasladoMasivoAuditoria.Tables["VacanteTrasladoMasivo_TPP"]);
            // Pista receives the new image first and the old image second, the same argument order
            // that Borrar uses with an empty new image.
            Motor.Auditoria.Pista("PP", "VacanteTrasladoMasivo", "U", strAuditoriaDespues, strAuditoriaAntes);
        }

        /// <summary>
        /// Loads one row by its full key into the caller-facing dataset and records even this read
        /// as an "S" audit entry. A key that matches nothing leaves the table empty, and that empty
        /// table is what gets serialized.
        /// </summary>
        public void Seleccionar(decimal CodTrasladoMasivo, String CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta)
        {
            Motor.Seguridad.Permiso("VacanteTrasladoMasivo", "S");
            Motor.ValorParam(dcSel, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.ValorParam(dcSel, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcSel, "CodAreaEducativa", CodAreaEducativa);
            Motor.ValorParam(dcSel, "CodNivelDicta", CodNivelDicta);
            Motor.CargarDatos(dsVacanteTrasladoMasivo, daDatos, "VacanteTrasladoMasivo_TPP");
            String strAuditoria = Motor.Auditoria.SerializarJson(dsVacanteTrasladoMasivo.Tables["VacanteTrasladoMasivo_TPP"]);
            Motor.Auditoria.Pista("PP", "VacanteTrasladoMasivo", "S", strAuditoria);
        }

        /// <summary>
        /// Skips loading when the provider is SqlClient and a transaction is active; the audit
        /// table then keeps the rows from its previous load. The esAuditoriaConsulta flag is never
        /// read, and it only selects this overload over the four-argument one.
        /// </summary>
        public void Seleccionar(decimal CodTrasladoMasivo, String CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta, bool esAuditoriaConsulta)
        {
            // The condition reduces to: load unless the provider is SqlClient and
            // Motor.TransaccionActiva is true.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || ( Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "CodTrasladoMasivo", CodTrasladoMasivo);
                Motor.ValorParam(dcSel, "CodDependencia", CodDependencia);
                Motor.ValorParam(dcSel, "CodAreaEducativa", CodAreaEducativa);
                Motor.ValorParam(dcSel, "CodNivelDicta", CodNivelDicta);
                Motor.CargarDatos(dsVacanteTrasladoMasivoAuditoria, daDatos, "VacanteTrasladoMasivo_TPP");
            }
        }

        public void Borrar(decimal CodTrasladoMasivo, String CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta)
        {
            Motor.Seguridad.Permiso("VacanteTrasladoMasivo", "D");
            Motor.ValorParam(dcDel, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.ValorParam(dcDel, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcDel, "CodAreaEducativa", CodAreaEducativa);
            Motor.ValorParam(dcDel, "CodNivelDicta", CodNivelDicta);

            // The snapshot is taken before the delete because the row no longer exists afterwards,
            // so this is the only chance to capture it.
            Seleccionar(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta, true);
            String strAuditoria = Motor.Auditoria.SerializarJson(dsVacanteTrasladoMasivoAuditoria.Tables["VacanteTrasladoMasivo_TPP"]);

            Motor.EjecutarNoQuery(dcDel);

            // An empty string is passed as the new image, since nothing remains after a delete,
            // and the pre-delete snapshot is passed as the old image.
            Motor.Auditoria.Pista("PP", "VacanteTrasladoMasivo", "D", "", strAuditoria);
        }
        /// <summary>
        /// Builds a new command of filter conditions rather than using the dcSel field, which is
        /// hidden here by a local of the same name, and returns it for the caller to own. An
        /// argument whose ToString is empty is skipped, and a null argument throws on ToString, so
        /// "" is the way to omit a key. For example, (5, "D1", "", "") yields " AND
        /// CODTRASLADOMASIVO =p AND CODDEPENDENCIA=p", with p being whatever placeholder CrearParam
        /// returns.
        /// </summary>
        public IDbCommand CargarFiltro(object CodTrasladoMasivo, object CodDependencia, object CodAreaEducativa, object CodNivelDicta)
        {
            IDbCommand dcSel = Motor.CrearCommand(cnBD);
            {
                if (CodTrasladoMasivo.ToString() != "") dcSel.CommandText += " AND CODTRASLADOMASIVO =" + Motor.CrearParam(dcSel, "CODTRASLADOMASIVO", CodTrasladoMasivo.ToString());
                // Conditions are appended area before dependency, unlike the parameter order, so
                // the clause order does not follow the argument order.
                if (CodAreaEducativa.ToString() != "") dcSel.CommandText += " AND CODAREAEDUCATIVA=" + Motor.CrearParam(dcSel, "CODAREAEDUCATIVA", CodAreaEducativa.ToString());
                if (CodDependencia.ToString() != "") dcSel.CommandText += " AND CODDEPENDENCIA=" + Motor.CrearParam(dcSel, "CODDEPENDENCIA", CodDependencia.ToString());
                if (CodNivelDicta.ToString() != "") dcSel.CommandText += " AND CODNIVELDICTA=" + Motor.CrearParam(dcSel, "CODNIVELDICTA", CodNivelDicta.ToString());
                return dcSel;
            }
        }

        /// <summary>
        /// Returns the "Filtro" table of dsFiltro; nothing shown here fills it.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
        /// <summary>
        /// Reflects the last four-argument Seleccionar call; audit reloads go into a separate
        /// dataset and do not change it.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsVacanteTrasladoMasivo.Tables["VacanteTrasladoMasivo_TPP"]; }
        }
    }
}
