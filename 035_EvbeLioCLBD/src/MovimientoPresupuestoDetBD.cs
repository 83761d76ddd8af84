/*
 * Reads and writes the detail rows of budget movements in MovimientoPresupuestoDet_TCL. The
 * constructor opens one connection (cnBD) and prepares parameterized commands on it. Each public
 * method binds its arguments with Motor.ValorParam, calls Motor.Seguridad.Permiso, runs the
 * command, and then writes an audit entry with Motor.Auditoria.Pista. Reads fill DataSets that the
 * DataSource and DataSourceVista properties expose. On the payroll path,
 * InsertarDatosPresupuestoNomina builds detail rows from grouped sums in Liquidacion_TCl.
 * BorrarDatosPresupuestoNomina removes every detail row of a movement, and ActualizarCodNomina
 * stamps the payroll code on the movement header.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// The Motor engine, taken from BaseBD, builds every connection, command, parameter and adapter
    /// this class uses.
    /// </summary>
    public class MovimientoPresupuestoDetBD : BaseBD
	{
        #region Objetos

        /// <summary>
        /// Seleccionar fills this DataSet under the table name MovimientoPresupuestoDet_TCL, and
        /// DataSource reads it back under that same name.
        /// </summary>
        DataSet dsMovimientoPresupuestoDet;
        /// <summary>
        /// Every command shares cnBD. dcSelVista is the exception: it is not built in the
        /// constructor but created again on each CargarVista call.
        /// </summary>
        IDbCommand dcIns, dcInsNom, dcUpd, dcUpdNom, dcDel, dcDelNom, dcSel, dcSelVista;
        IDbConnection cnBD;
        IDbDataAdapter daDatos, daVista;
        /// <summary>
        /// Stays null until CargarVista has run once.
        /// </summary>
        MovimientoPresupuestoDetDs dsVista;

        #endregion

        #region Constructores

        public MovimientoPresupuestoDetBD(Motor MotorBD) : base(MotorBD)
        {
            //Instanciación de Objetos

            dsMovimientoPresupuestoDet = new DataSet();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsNom = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcUpdNom = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcDelNom = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel, so the parameter values Seleccionar binds on dcSel are the
            // ones the fill uses.
            daDatos = Motor.CrearDataAdapter(dcSel);

            // The names given to CrearParam here are the keys that ValorParam uses later. A
            // parameter renamed in the SQL must be renamed in the matching method too.
            dcIns.CommandText = "Insert into MovimientoPresupuestoDet_TCL(CodPresupuesto,CodUnidadPresupuestal,CodFuentePresupuestal,CodCuentaPresupuestal, " +
                "CodMovimientoPresupuesto,Valor) values(" +
                Motor.CrearParam(dcIns, "CodPresupuesto") + "," +
                Motor.CrearParam(dcIns, "CodUnidadPresupuestal") + "," +
                Motor.CrearParam(dcIns, "CodFuentePresupuestal") + "," +
                Motor.CrearParam(dcIns, "CodCuentaPresupuestal") + "," +
                Motor.CrearParam(dcIns, "CodMovimientoPresupuesto") + "," +
                Motor.CrearParam(dcIns, "Valor") + ")";

            // Turns one payroll run into detail rows with one row per unit, resource and expense
            // code. Example: for the given CodNomina, suppose the rows are (U1,R1,G1,100),
            // (U1,R1,G1,50) and (U2,R1,G1,30). That inserts (U1,R1,G1,150) and (U2,R1,G1,30), both
            // under the given budget and movement. Rows with a null unit, resource or expense code
            // are skipped. So are rows whose Estado equals the Estado parameter.
            dcInsNom.CommandText = "Insert into MovimientoPresupuestoDet_TCL(CodPresupuesto,CodUnidadPresupuestal,CodFuentePresupuestal,CodCuentaPresupuestal, " +
                "CodMovimientoPresupuesto,Valor) " +
                "Select " + Motor.CrearParam(dcInsNom, "CodPresupuesto") + ",CodUnidad,CodRecurso,CodGasto," +
                Motor.CrearParam(dcInsNom, "CodMovimientoPresupuesto") + ",Sum(Valor)  From Liquidacion_TCl " +
				" Where CodNomina=" + Motor.CrearParam(dcInsNom, "CodNomina") + " and CodUnidad is not null and CodRecurso is not null and CodGasto is not null and Estado <>" +
                Motor.CrearParam(dcInsNom, "Estado") +
				" group by CodUnidad  ,CodRecurso ,CodGasto ";

            dcUpd.CommandText = "Update MovimientoPresupuestoDet_TCL set " +
                "Valor=" + Motor.CrearParam(dcUpd, "Valor") +
                " where  CodPresupuesto=" + Motor.CrearParam(dcUpd, "CodPresupuesto") +
                " And CodUnidadPresupuestal=" + Motor.CrearParam(dcUpd, "CodUnidadPresupuestal") +
                " And CodFuentePresupuestal=" + Motor.CrearParam(dcUpd, "CodFuentePresupuestal") +
                " And CodCuentaPresupuestal=" + Motor.CrearParam(dcUpd, "CodCuentaPresupuestal") +
                " And CodMovimientoPresupuesto=" + Motor.CrearParam(dcUpd, "CodMovimientoPresupuesto");

            // Writes to the header table MovimientoPresupuesto_TCL rather than the detail table.
            // It sets DetOrigen for one budget and movement pair.
            dcUpdNom.CommandText = "Update MovimientoPresupuesto_TCL set " +
                "DetOrigen=" + Motor.CrearParam(dcUpdNom, "DetOrigen") +
								" where  CodPresupuesto=" + Motor.CrearParam(dcUpdNom, "CodPresupuesto") +
								" And CodMovimientoPresupuesto=" + Motor.CrearParam(dcUpdNom, "CodMovimientoPresupuesto");

            dcDel.CommandText = "Delete from MovimientoPresupuestoDet_TCL " +
                " where  CodPresupuesto=" + Motor.CrearParam(dcDel, "CodPresupuesto") +
                " And CodUnidadPresupuestal=" + Motor.CrearParam(dcDel, "CodUnidadPresupuestal") +
                " And CodFuentePresupuestal=" + Motor.CrearParam(dcDel, "CodFuentePresupuestal") +
                " And CodCuentaPresupuestal=" + Motor.CrearParam(dcDel, "CodCuentaPresupuestal") +
                " And CodMovimientoPresupuesto=" + Motor.CrearParam(dcDel, "CodMovimientoPresupuesto");

            // Matches on budget and movement only, so it removes every unit, source and account
            // row of that movement. Running it before the payroll insert lets that insert start
            // from an empty set for the movement.
            dcDelNom.CommandText = "Delete from MovimientoPresupuestoDet_TCL " +
                " where  CodPresupuesto=" + Motor.CrearParam(dcDelNom, "CodPresupuesto") +
                " And CodMovimientoPresupuesto=" + Motor.CrearParam(dcDelNom, "CodMovimientoPresupuesto");

            // Only the Valor column is selected, so the table behind DataSource carries no key
            // columns.
            dcSel.CommandText = "Select Valor from MovimientoPresupuestoDet_TCL " +
                " where  CodPresupuesto=" + Motor.CrearParam(dcSel, "CodPresupuesto") +
                " And CodUnidadPresupuestal=" + Motor.CrearParam(dcSel, "CodUnidadPresupuestal") +
                " And CodFuentePresupuestal=" + Motor.CrearParam(dcSel, "CodFuentePresupuestal") +
                " And CodCuentaPresupuestal=" + Motor.CrearParam(dcSel, "CodCuentaPresupuestal") +
                " And CodMovimientoPresupuesto=" + Motor.CrearParam(dcSel, "CodMovimientoPresupuesto");
        }

        #endregion

        #region Destructores

        protected override void Dispose(bool disposing)
        {
            // Managed objects are disposed only when disposing is true. The references are set to
            // null in both cases.
            if (disposing)
            {
                cnBD.Dispose();
                dsMovimientoPresupuestoDet.Dispose();
                dcIns.Dispose();
                dcInsNom.Dispose();
                dcUpd.Dispose();
                dcUpdNom.Dispose();
                dcDel.Dispose();
                dcDelNom.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsMovimientoPresupuestoDet = null;
            dcIns = null;
            dcInsNom = null;
            dcUpd = null;
            dcUpdNom = null;
            dcDel = null;
            dcDelNom = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        #endregion

        #region Metodos Públicos

        public void Insertar(decimal CodPresupuesto, string CodUnidadPresupuestal, string CodFuentePresupuestal,
            string CodCuentaPresupuestal, decimal CodMovimientoPresupuesto, decimal Valor)
        {
            // The audit text is built before anything else. A null string argument therefore
            // throws NullReferenceException here, before the permission check or any database
            // call.
            string DatosAuditoria = "CodPresupuesto=" + CodPresupuesto.ToString() +
                " CodUnidadPresupuestal=" + CodUnidadPresupuestal.ToString() +
                " CodFuentePresupuestal=" + CodFuentePresupuestal.ToString() +
                " CodCuentaPresupuestal=" + CodCuentaPresupuestal.ToString() +
                " CodMovimientoPresupuesto=" + CodMovimientoPresupuesto.ToString() +
                " Valor=" + Valor.ToString();
            // The permission check comes before binding and execution. The audit call comes after
            // EjecutarNoQuery, so an exception from the execution leaves no audit entry.
            Motor.Seguridad.Permiso("MovimientoPresupuestoDet", "I");
            Motor.ValorParam(dcIns, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcIns, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            Motor.ValorParam(dcIns, "CodFuentePresupuestal", CodFuentePresupuestal);
            Motor.ValorParam(dcIns, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.ValorParam(dcIns, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "MovimientoPresupuestoDet", "I", DatosAuditoria);
        }

        /// <summary>
        /// Returns whatever EjecutarNoQuery reports for the insert-select, unchanged. The audit
        /// text records the excluded Estado as "Estado &lt;&gt;" plus its value.
        /// </summary>
        public int InsertarDatosPresupuestoNomina(decimal CodPresupuesto,  decimal CodMovimientoPresupuesto,string CodNomina, string Estado)
        {
            int resultado = 0;
            string DatosAuditoria = "CodPresupuesto=" + CodPresupuesto.ToString() +
                CodMovimientoPresupuesto.ToString() + " CodNomina=" + CodNomina + " Estado <>" + Estado;
            Motor.Seguridad.Permiso("MovimientoPresupuestoDet", "I");
            Motor.ValorParam(dcInsNom, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcInsNom, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
            Motor.ValorParam(dcInsNom, "CodNomina", CodNomina);
            Motor.ValorParam(dcInsNom, "Estado", Estado);
            resultado= Motor.EjecutarNoQuery(dcInsNom);
            Motor.Auditoria.Pista("CL", "MovimientoPresupuestoDet", "I", DatosAuditoria);
            return resultado;
        }

        public void Actualizar(decimal CodPresupuesto, string CodUnidadPresupuestal, string CodFuentePresupuestal,
            string CodCuentaPresupuestal, decimal CodMovimientoPresupuesto, decimal Valor)
        {
            string DatosAuditoria = "CodPresupuesto=" + CodPresupuesto.ToString() +
                " CodUnidadPresupuestal=" + CodUnidadPresupuestal.ToString() +
                " CodFuentePresupuestal=" + CodFuentePresupuestal.ToString() +
                " CodCuentaPresupuestal=" + CodCuentaPresupuestal.ToString() +
                " CodMovimientoPresupuesto=" + CodMovimientoPresupuesto.ToString() +
                " Valor=" + Valor.ToString();
            Motor.Seguridad.Permiso("MovimientoPresupuestoDet", "U");
            Motor.ValorParam(dcUpd, "Valor", Valor);
            Motor.ValorParam(dcUpd, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcUpd, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            Motor.ValorParam(dcUpd, "CodFuentePresupuestal", CodFuentePresupuestal);
            Motor.ValorParam(dcUpd, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.ValorParam(dcUpd, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("CL", "MovimientoPresupuestoDet", "U", DatosAuditoria);
        }

        /// <summary>
        /// Updates the movement header, not the detail rows. For that reason the permission and the
        /// audit entry use MovimientoPresupuesto instead of MovimientoPresupuestoDet.
        /// </summary>
        public void ActualizarCodNomina(decimal CodPresupuesto, decimal CodMovimientoPresupuesto,
           string CodNomina)
        {
            string DatosAuditoria = "CodPresupuesto=" + CodPresupuesto.ToString() +
              " CodMovimientoPresupuesto=" + CodMovimientoPresupuesto.ToString() +
              " DetOrigen=" + CodNomina.ToString();
            Motor.Seguridad.Permiso("MovimientoPresupuesto", "U");
			Motor.ValorParam(dcUpdNom, "CodPresupuesto", CodPresupuesto);
			Motor.ValorParam(dcUpdNom, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
			Motor.ValorParam(dcUpdNom, "DetOrigen", CodNomina);
			Motor.EjecutarNoQuery(dcUpdNom);
			Motor.Auditoria.Pista("CL", "MovimientoPresupuesto", "U", DatosAuditoria);
		}

        /// <summary>
        /// All five key parts must be supplied. The loaded Valor is then read through DataSource.
        /// </summary>
        public void Seleccionar(decimal CodPresupuesto, string CodUnidadPresupuestal, string CodFuentePresupuestal,
          string CodCuentaPresupuestal, decimal CodMovimientoPresupuesto)

        {
            string DatosAuditoria = " CodUnidadPresupuestal=" + CodUnidadPresupuestal.ToString();
            Motor.Seguridad.Permiso("MovimientoPresupuestoDet", "S");
            Motor.ValorParam(dcSel, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcSel, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            Motor.ValorParam(dcSel, "CodFuentePresupuestal", CodFuentePresupuestal);
            Motor.ValorParam(dcSel, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.ValorParam(dcSel, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
            // The fill goes through daDatos, which runs dcSel with the values bound just above, so
            // the binding has to come first.
            Motor.CargarDatos(dsMovimientoPresupuestoDet, daDatos, "MovimientoPresupuestoDet_TCL");            
            Motor.Auditoria.Pista("CL", "MovimientoPresupuestoDet", "S", DatosAuditoria);
        }

        public void Borrar(decimal CodPresupuesto, string CodUnidadPresupuestal, string CodFuentePresupuestal,
            string CodCuentaPresupuestal, decimal CodMovimientoPresupuesto)
        {
            string DatosAuditoria = " CodUnidadPresupuestal=" + CodUnidadPresupuestal.ToString();
            Motor.Seguridad.Permiso("MovimientoPresupuestoDet", "D");
            Motor.ValorParam(dcDel, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcDel, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            Motor.ValorParam(dcDel, "CodFuentePresupuestal", CodFuentePresupuestal);
            Motor.ValorParam(dcDel, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.ValorParam(dcDel, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "MovimientoPresupuestoDet", "D", DatosAuditoria);
        }

        public void BorrarDatosPresupuestoNomina(decimal CodPresupuesto, decimal CodMovimientoPresupuesto)
        {
            string DatosAuditoria = " CodPresupuesto=" + CodPresupuesto.ToString() +
                " CodMovimientoPresupuesto=" + CodMovimientoPresupuesto.ToString() ;
            Motor.Seguridad.Permiso("MovimientoPresupuestoDet", "D");
            Motor.ValorParam(dcDelNom, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcDelNom, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);            
            Motor.EjecutarNoQuery(dcDelNom);
            Motor.Auditoria.Pista("CL", "MovimientoPresupuestoDet", "D", DatosAuditoria);
        }

        /// <summary>
        /// Must run before DataSourceVista is read, or dsVista is still null. Each call builds a
        /// new command, dataset and adapter and replaces the previous dsVista. The codes are passed
        /// to the view query as strings.
        /// </summary>
        public void CargarVista(string CodPresupuesto, string CodMovimientoPresupuesto)
        {
            dcSelVista = Motor.CrearCommand(cnBD);
            dsVista = new MovimientoPresupuestoDetDs();
            daVista = Motor.CrearDataAdapter(dcSelVista);

            dcSelVista.CommandText = "SELECT CodPresupuesto,CodUnidadPresupuestal,CodFuentePresupuestal,CodCuentaPresupuestal," +
                "CodMovimientoPresupuesto,Descripcion,Valor " +
                "FROM MovimientoPresupuestoDet_VICL WHERE CodPresupuesto=" + Motor.CrearParam(dcSelVista, "CodPresupuesto", CodPresupuesto.ToString()) +
                " AND CodMovimientoPresupuesto=" + Motor.CrearParam(dcSelVista, "CodMovimientoPresupuesto", CodMovimientoPresupuesto.ToString());

            Motor.CargarDatos(dsVista, daVista, "Vista", true);
			dcSelVista.Dispose();
            dsVista.Dispose();
        }
        /// <summary>
        /// Joins the account to PresupuestoDet_TCL, so the name is found only if the account is
        /// part of the given budget.
        /// </summary>
        public string ValidaCuentaPresupuestal(string CodCuentaPresupuestal, decimal CodPresupuesto)
        {
            using (IDbCommand dcSelVal = Motor.CrearCommand(cnBD))
            {
                dcSelVal.CommandText = "Select CP.CuentaPresupuestal From CuentaPresupuestal_TCL CP, PresupuestoDet_TCL PD " +
                    "Where CP.CodCuentaPresupuestal=" + Motor.CrearParam(dcSelVal, "CodCuentaPresupuestal", CodCuentaPresupuestal) +
                    " And PD.CodPresupuesto=" + Motor.CrearParam(dcSelVal, "CodPresupuesto", CodPresupuesto.ToString()) +
                    " And PD.CodCuentaPresupuestal=CP.CodCuentaPresupuestal";
                // The using block disposes the command even when LeerEscalar throws.
                return Motor.LeerEscalar(dcSelVal, "").ToString();
            }
        }

        #endregion

        #region Propiedades

        public DataTable DataSource
        {
            get { return dsMovimientoPresupuestoDet.Tables["MovimientoPresupuestoDet_TCL"]; }
        }

        public DataTable DataSourceVista
		{
            // Throws NullReferenceException if CargarVista has not been called yet.
            get { return dsVista.Tables["Vista"]; }
		}

        #endregion
    }
}
