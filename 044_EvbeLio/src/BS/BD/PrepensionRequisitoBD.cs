/*
 * Reads and writes rows of PrepensionRequisito_TBS, each linking an employee, a pension type and a
 * pension requirement. The constructor builds one connection and four parameterized commands once,
 * and every call reuses them. Each public method builds an audit text, checks a permission code,
 * binds its values on its own command, runs it through Motor and then records an audit entry.
 * Seleccionar loads rows into the owned dataset, which DataSource then exposes, so read DataSource
 * only after a Seleccionar call.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// Holds a dataset and prebuilt commands that all share the connection cnBD, and frees them in
    /// Dispose.
    /// </summary>
    public class PrepensionRequisitoBD:BaseBD
    {
      
        private PrepensionRequisitoDs dsPrepensionRequisito = null;
        private IDbCommand dcIns = null;
        private IDbCommand dcUpd = null;
        private IDbCommand dcDel = null;
        private IDbCommand dcSel = null;
        private IDbConnection cnBD = null;
        private IDbDataAdapter daDatos = null;
        
        public PrepensionRequisitoBD(Motor MotorBD)
            :base(MotorBD)
        {
            dsPrepensionRequisito = new PrepensionRequisitoDs();
            cnBD= Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel, so Seleccionar only has to set dcSel's parameters before
            // loading.
            daDatos = Motor.CrearDataAdapter (dcSel);
            // The placeholder text comes from Motor.CrearParam, and values are bound later by name
            // through Motor.ValorParam, so the names here must match those used in the methods.
            dcIns.CommandText="Insert into PrepensionRequisito_TBS(CodEmpleado,CodPensionTipo,CodPensionRequisito) values(" + Motor.CrearParam(dcIns,"CodEmpleado")+ "," + Motor.CrearParam(dcIns,"CodPensionTipo")+ "," + Motor.CrearParam(dcIns,"CodPensionRequisito")+")";
            dcUpd.CommandText="Update PrepensionRequisito_TBS set CodEmpleado=CodEmpleado " + " where CodEmpleado=" + Motor.CrearParam(dcUpd,"CodEmpleado")+ " And CodPensionTipo=" + Motor.CrearParam(dcUpd,"CodPensionTipo")+ " And CodPensionRequisito=" + Motor.CrearParam(dcUpd,"CodPensionRequisito");
            // The filter is only CodEmpleado, so Borrar removes every requirement row of that
            // employee across all pension types.
            dcDel.CommandText="Delete from PrepensionRequisito_TBS " + " where CodEmpleado=" + Motor.CrearParam(dcDel,"CodEmpleado");
            // Returns all requirements for one employee and pension type pair.
            dcSel.CommandText="Select CodEmpleado,CodPensionTipo,CodPensionRequisito from PrepensionRequisito_TBS " + " where CodEmpleado=" + Motor.CrearParam(dcSel,"CodEmpleado")+ " And CodPensionTipo=" + Motor.CrearParam(dcSel,"CodPensionTipo");

        }

        protected override void Dispose(bool disposing)
        {
            // Owned objects are disposed only on an explicit dispose, but the fields are cleared
            // in both paths.
            if (disposing)
            {
                cnBD.Dispose();
                dsPrepensionRequisito.Dispose();				
                dcIns.Dispose();			
                dcUpd.Dispose();			
                dcDel.Dispose();			
                dcSel.Dispose();			
            }
            cnBD = null;			
            dsPrepensionRequisito = null;			
            dcIns = null;			
            dcUpd = null;			
            dcDel = null;			
            dcSel = null;			

            base.Dispose(disposing);		
        }
        public  void Insertar(decimal CodEmpleado,decimal CodPensionTipo,decimal CodPensionRequisito
)
        {
            // For 5, 2 and 7 this gives " CodEmpleado=5 CodPensionTipo=2 CodPensionRequisito=7".
            string strAuditoria=" CodEmpleado=" + CodEmpleado.ToString() + " CodPensionTipo=" + CodPensionTipo.ToString() + " CodPensionRequisito=" + CodPensionRequisito.ToString() ;

            // The check runs before any value is bound or executed, so if it throws, neither the
            // insert nor the audit entry happens.
            Motor.Seguridad.Permiso("PrepensionRequisito", "I");

            Motor.ValorParam(dcIns,"CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcIns,"CodPensionTipo",CodPensionTipo);
            Motor.ValorParam(dcIns,"CodPensionRequisito",CodPensionRequisito);

            Motor.EjecutarNoQuery(dcIns);

            // The entry is written only after the insert returns, so a failed insert leaves no
            // audit entry.
            Motor.Auditoria.Pista("BS", "PrepensionRequisito", "I", strAuditoria);

        }

        public  void Actualizar(decimal CodEmpleado,decimal CodPensionTipo,decimal CodPensionRequisito
)
        {
            string strAuditoria=" CodEmpleado=" + CodEmpleado.ToString() + " CodPensionTipo=" + CodPensionTipo.ToString() + " CodPensionRequisito=" + CodPensionRequisito.ToString() ;

            Motor.Seguridad.Permiso("PrepensionRequisito", "U");

            Motor.ValorParam(dcUpd,"CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcUpd,"CodPensionTipo",CodPensionTipo);
            Motor.ValorParam(dcUpd,"CodPensionRequisito",CodPensionRequisito);
            Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista("BS", "PrepensionRequisito", "U", strAuditoria);
        }

        public  void Seleccionar(decimal CodEmpleado, decimal CodPensionTipo
)
        {
            string strAuditoria=" CodEmpleado=" + CodEmpleado.ToString() + " CodPensionTipo=" + CodPensionTipo.ToString() ;

            Motor.Seguridad.Permiso("PrepensionRequisito", "S");

            Motor.ValorParam(dcSel,"CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcSel,"CodPensionTipo",CodPensionTipo);
            // Fills the "PrepensionRequisito_TBS" table of the owned dataset through daDatos,
            // using the values just bound on dcSel.
            Motor.CargarDatos (dsPrepensionRequisito,daDatos,"PrepensionRequisito_TBS");

            Motor.Auditoria.Pista("BS", "PrepensionRequisito", "S", strAuditoria);

        }

        public  void Borrar(decimal CodEmpleado
)
        {
            string strAuditoria=" CodEmpleado=" + CodEmpleado.ToString() ;

            Motor.Seguridad.Permiso("PrepensionRequisito", "D");

            Motor.ValorParam(dcDel,"CodEmpleado",CodEmpleado);
            Motor.EjecutarNoQuery(dcDel);

            // The audit text names only the employee, since all of that employee's rows are
            // deleted.
            Motor.Auditoria.Pista("BS", "PrepensionRequisito", "D", strAuditoria);
        }

        public DataTable DataSource
        {
            get {
                // Returns the table by the same name that Seleccionar loads, so it shows the most
                // recent load.
                return(dsPrepensionRequisito.Tables["PrepensionRequisito_TBS"]);
            }
        }
    }
}
