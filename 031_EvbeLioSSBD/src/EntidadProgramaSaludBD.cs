/*
 * Maintains rows of EntidadProgramaSalud_TSS through ADO.NET commands that Motor creates: insert,
 * update, delete, and a select by code whose rows land in a DataSet exposed as DataSource. The
 * constructor builds one connection and four parameterized commands up front. Each operation then
 * only sets parameter values, so calls on one instance reuse the same command objects. Every
 * operation first asks Motor.Seguridad for permission with a letter, I, U, S or D. After the
 * command runs, it writes an entry through Motor.Auditoria. Two helpers build a filter command and
 * look up a program code by health entity and company.
 */
namespace EvbeLio.SS.BD
{
using EvbeLio.SS.BD;
    using System;
    using System.Data;
    using EVROLIN.HG.BD;


    public class EntidadProgramaSaludBD : BaseBD
    {
        /// <summary>
        /// Receives the rows loaded by Seleccionar under the table name EntidadProgramaSalud_TSS,
        /// which DataSource reads back.
        /// </summary>
        private EntidadProgramaSaludDs dsEntidadProgramaSalud;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        /// <summary>
        /// Bound to dcSel, so filling through it runs the select-by-code command.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        private EntidadProgramaSaludFltDs dsFiltro;
        /// <summary>
        /// Each placeholder comes from Motor.CrearParam under a name that the methods later fill
        /// with Motor.ValorParam. The names used here and in Insertar, Actualizar, Seleccionar and
        /// Borrar must match exactly.
        /// </summary>
        public EntidadProgramaSaludBD(Motor MotorBD): base(MotorBD)
        {
            dsEntidadProgramaSalud = new EntidadProgramaSaludDs();
            dsFiltro = new EntidadProgramaSaludFltDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcIns.CommandText = "Insert into EntidadProgramaSalud_TSS(CodEntidadProgramaSalud,EntidadProgramaSalud,LinkAcceso,CodEntidadSalud,CodEmpresa) values(" + Motor.CrearParam(dcIns, "CodEntidadProgramaSalud") + "," + Motor.CrearParam(dcIns, "EntidadProgramaSalud") + "," + Motor.CrearParam(dcIns, "LinkAcceso") + "," + Motor.CrearParam(dcIns, "CodEntidadSalud") + "," + Motor.CrearParam(dcIns, "CodEmpresa")+")";
            dcUpd.CommandText = "Update EntidadProgramaSalud_TSS set EntidadProgramaSalud=" + Motor.CrearParam(dcUpd, "EntidadProgramaSalud") + ",LinkAcceso=" + Motor.CrearParam(dcUpd, "LinkAcceso") + ",CodEntidadSalud=" + Motor.CrearParam(dcUpd, "CodEntidadSalud") + ",CodEmpresa=" + Motor.CrearParam(dcUpd, "CodEmpresa") + " where CodEntidadProgramaSalud=" + Motor.CrearParam(dcUpd, "CodEntidadProgramaSalud");
            dcDel.CommandText = "Delete from EntidadProgramaSalud_TSS  where CodEntidadProgramaSalud=" + Motor.CrearParam(dcDel, "CodEntidadProgramaSalud");
            // The select returns four columns, and CodEmpresa is not among them, so it is absent
            // from DataSource.
            dcSel.CommandText = "Select CodEntidadProgramaSalud,EntidadProgramaSalud,LinkAcceso,CodEntidadSalud from EntidadProgramaSalud_TSS  where CodEntidadProgramaSalud=" + Motor.CrearParam(dcSel, "CodEntidadProgramaSalud");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsEntidadProgramaSalud.Dispose();
                dcIns.Dispose();     
                dcUpd.Dispose();     
                dcDel.Dispose();     
                dcSel.Dispose();     
            }
            cnBD = null;
            dsEntidadProgramaSalud = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;   
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the audit text first, so a null EntidadProgramaSalud or CodEmpresa throws before
        /// the permission check. The audit entry is written only after EjecutarNoQuery returns, so
        /// an exception during execution leaves no trail entry.
        /// </summary>
        public void Insertar(decimal CodEntidadProgramaSalud, String EntidadProgramaSalud, String LinkAcceso, decimal CodEntidadSalud, Object CodEmpresa)
        {
            // With code 5, name X, link L and company 1, this gives " CodEntidadProgramaSalud=5
            // EntidadProgramaSalud=X LinkAcceso= L  CodEmpresa=1". CodEntidadSalud is not part of
            // the text.
            String vRegIngresados = " CodEntidadProgramaSalud=" + CodEntidadProgramaSalud.ToString() + " EntidadProgramaSalud=" + EntidadProgramaSalud.ToString() + " LinkAcceso= " + LinkAcceso + "  CodEmpresa=" + CodEmpresa.ToString();
            Motor.Seguridad.Permiso("EntidadProgramaSalud", "I");
            Motor.ValorParam(dcIns, "CodEntidadProgramaSalud", CodEntidadProgramaSalud);
            Motor.ValorParam(dcIns, "EntidadProgramaSalud", EntidadProgramaSalud);
            Motor.ValorParam(dcIns, "LinkAcceso", LinkAcceso);
            Motor.ValorParam(dcIns, "CodEntidadSalud", CodEntidadSalud);
            Motor.ValorParam(dcIns, "CodEmpresa", CodEmpresa);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SS", "EntidadProgramaSalud", "I", vRegIngresados);
        }
        /// <summary>
        /// Same sequence as Insertar, with permission letter U. The row is found by
        /// CodEntidadProgramaSalud, so this method cannot change the code itself.
        /// </summary>
        public void Actualizar(decimal CodEntidadProgramaSalud, String EntidadProgramaSalud, String LinkAcceso, decimal CodEntidadSalud, Object CodEmpresa)
        {
            String vRegIngresados = " CodEntidadProgramaSalud=" +  CodEntidadProgramaSalud.ToString() + " EntidadProgramaSalud=" + EntidadProgramaSalud.ToString() + " LinkAcceso= " + LinkAcceso+ "  CodEmpresa=" + CodEmpresa.ToString();
            Motor.Seguridad.Permiso("EntidadProgramaSalud", "U"); 
            Motor.ValorParam(dcUpd, "CodEntidadProgramaSalud", CodEntidadProgramaSalud);
            Motor.ValorParam(dcUpd, "EntidadProgramaSalud", EntidadProgramaSalud);
            Motor.ValorParam(dcUpd, "LinkAcceso", LinkAcceso);
            Motor.ValorParam(dcUpd, "CodEntidadSalud", CodEntidadSalud);
            Motor.ValorParam(dcUpd, "CodEmpresa", CodEmpresa);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SS", "EntidadProgramaSalud", "U", vRegIngresados);
        }
        /// <summary>
        /// Sets the code on dcSel and lets Motor.CargarDatos run it through daDatos into
        /// dsEntidadProgramaSalud. The rows are read afterwards from DataSource.
        /// </summary>
        public void Seleccionar(decimal CodEntidadProgramaSalud)
        {
            String vRegIngresados = " CodEntidadProgramaSalud=" +  CodEntidadProgramaSalud.ToString()  ;
            Motor.Seguridad.Permiso("EntidadProgramaSalud", "S"); 
            Motor.ValorParam(dcSel, "CodEntidadProgramaSalud", CodEntidadProgramaSalud);
            Motor.CargarDatos(dsEntidadProgramaSalud, daDatos, "EntidadProgramaSalud_TSS");
            Motor.Auditoria.Pista("SS", "EntidadProgramaSalud", "S", vRegIngresados);
        }
        /// <summary>
        /// Deletes by code under permission letter D. The audit text holds only the code.
        /// </summary>
        public void Borrar(decimal CodEntidadProgramaSalud)
        {
            String vRegIngresados = " CodEntidadProgramaSalud=" +  CodEntidadProgramaSalud.ToString()  ;
            Motor.Seguridad.Permiso("EntidadProgramaSalud", "D"); 
            Motor.ValorParam(dcDel, "CodEntidadProgramaSalud", CodEntidadProgramaSalud);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SS", "EntidadProgramaSalud", "D", vRegIngresados);
        }

        /// <summary>
        /// Table filled by Seleccionar, with the four columns of the select.
        /// </summary>
        public DataTable DataSource
        {
            get { return (dsEntidadProgramaSalud.Tables["EntidadProgramaSalud_TSS"]); }
        }

        /// <summary>
        /// Returns a new command on the shared connection, and the caller owns and disposes it. Its
        /// text holds only the conditions appended here, each starting with " AND ". An empty
        /// EntidadProgramaSalud string adds no name condition, and DBNull.Value for oCodEmpresa
        /// adds no company condition. A null EntidadProgramaSalud throws on ToString.
        /// </summary>
        public IDbCommand
         CargarFiltro(Object EntidadProgramaSalud, Object oCodEmpresa  )       
        {
            IDbCommand dcCommand = Motor.CrearCommand(cnBD);
            {
                // dcCommand is passed to DividirParaLike along with the text and the column name
                // ENTIDADPROGRAMASALUD.
                if (EntidadProgramaSalud.ToString() != "")
                    dcCommand.CommandText = dcCommand.CommandText + " AND " + Motor.Sql.DividirParaLike(EntidadProgramaSalud.ToString(), "ENTIDADPROGRAMASALUD", dcCommand);
                if (oCodEmpresa != System.DBNull.Value)
                    dcCommand.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(dcCommand, "CODEMPRESA", oCodEmpresa);

                return dcCommand;
            }
        }


        /// <summary>
        /// Looks up the CODENTIDADPROGRAMASALUD of the row that matches both the health entity and
        /// the company, and returns 0 when the result reads as blank. The using block disposes the
        /// command even if the read or the cast throws.
        /// </summary>
        public Decimal ValidaEntidadProgramaSalud(decimal CodEntidad, decimal CodEmpresa)
        {
            decimal vEntidadProgramaSalud = 0;
            using (IDbCommand dcCommand = Motor.CrearCommand(cnBD))
            {
                dcCommand.CommandText = "SELECT CODENTIDADPROGRAMASALUD FROM ENTIDADPROGRAMASALUD_TSS WHERE CODENTIDADSALUD = " + Motor.CrearParam(dcCommand, "CODENTIDADSALUD", CodEntidad) + " AND CODEMPRESA = " + Motor.CrearParam(dcCommand, "CODEMPRESA", CodEmpresa);

                object r = Motor.LeerEscalar(dcCommand, "");
                // Blank text maps to 0. Any other value is unboxed straight to decimal, so the
                // provider must return a boxed decimal, or an InvalidCastException is thrown.
                vEntidadProgramaSalud = string.IsNullOrWhiteSpace(r.ToString()) ? 0 : (Decimal)r;
            }
            return vEntidadProgramaSalud;
        }

        /// <summary>
        /// The Filtro table of dsFiltro.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return (dsFiltro.Tables["Filtro"]); }
        }

    }
}
