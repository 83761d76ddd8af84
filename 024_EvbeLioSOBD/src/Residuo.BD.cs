/*
 * Reads and writes rows of the Residuo_TSS table, keyed by CodFuenteRiesgo, through four commands
 * that are prepared once per instance on a single connection from the Motor. Each public operation
 * builds a text of its values, checks a permission code, binds the values to the matching command
 * and runs it. Only after that does it record an audit entry. Seleccionar loads rows into an
 * internal dataset that DataSource exposes, so DataSource must be read after Seleccionar. Dispose
 * releases the connection, the dataset and the commands.
 */
using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Clase de acceso a datos
    /// </summary>
    public class ResiduoBD : BaseBD
    {
        /// <summary>
        /// Typed dataset that Seleccionar fills and DataSource reads; it lives as long as the
        /// instance, so loaded rows persist between calls.
        /// </summary>
        ResiduoDs dsResiduo;
        /// <summary>
        /// One command per operation, all bound to cnBD; the constructor creates their parameters
        /// once, and each call only changes their values.
        /// </summary>
        IDbCommand dcIns, dcUpd, dcDel, dcSel;
        IDbConnection cnBD;
        /// <summary>
        /// The adapter is built over dcSel, so it selects with whatever CodFuenteRiesgo value was
        /// last bound to dcSel.
        /// </summary>
        IDbDataAdapter daDatos;
        /// <summary>
        /// Constructor de la clase de acceso a datos.
        /// </summary>
        /// <param name="MotorBD">Motor de la base de datos</param>
        public ResiduoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsResiduo =  new ResiduoDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Each name given to CrearParam must match the name later used with ValorParam on the
            // same command; the placeholder text itself comes from the Motor.
            dcIns.CommandText = "Insert into Residuo_TSS(" + "CodFuenteRiesgo," + "CodResiduoTipo," + "ViaEvacuacion," + "Cantidad," + "CodUnidadMedida," + "RecoleccionInterna" + ") values(" + Motor.CrearParam(dcIns, "CodFuenteRiesgo") + "," + Motor.CrearParam(dcIns, "CodResiduoTipo") + "," + Motor.CrearParam(dcIns, "ViaEvacuacion") + "," + Motor.CrearParam(dcIns, "Cantidad") + "," + Motor.CrearParam(dcIns, "CodUnidadMedida") + "," + Motor.CrearParam(dcIns, "RecoleccionInterna") + ")";
            // CodFuenteRiesgo appears only in the where clause, so an update never changes the key
            // and affects only rows with that key.
            dcUpd.CommandText = "Update Residuo_TSS set " + "CodResiduoTipo=" + Motor.CrearParam(dcUpd, "CodResiduoTipo") + "," + "ViaEvacuacion=" + Motor.CrearParam(dcUpd, "ViaEvacuacion") + "," + "Cantidad=" + Motor.CrearParam(dcUpd, "Cantidad") + "," + "CodUnidadMedida=" + Motor.CrearParam(dcUpd, "CodUnidadMedida") + "," + "RecoleccionInterna=" + Motor.CrearParam(dcUpd, "RecoleccionInterna") + " where " + " CodFuenteRiesgo=" + Motor.CrearParam(dcUpd, "CodFuenteRiesgo");
            // Deletes every row whose CodFuenteRiesgo matches, whatever its other columns hold.
            dcDel.CommandText = "Delete from Residuo_TSS " + " where " + " CodFuenteRiesgo=" + Motor.CrearParam(dcDel, "CodFuenteRiesgo");
            dcSel.CommandText = "Select CodFuenteRiesgo," + "CodResiduoTipo," + "ViaEvacuacion," + "Cantidad," + "CodUnidadMedida," + "RecoleccionInterna from Residuo_TSS " + " where " + " CodFuenteRiesgo=" + Motor.CrearParam(dcSel, "CodFuenteRiesgo");
        }

        /// <summary>
        /// Liberación de recursos
        /// </summary>
        /// <param name="disposing">Estructura de disposición</param>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are disposed only on the disposing path, but the fields are set to
            // null on both paths.
            if (disposing)
            {
                cnBD.Dispose();
                dsResiduo.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsResiduo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }
        /// <summary>
        /// Insertar
        /// </summary>
        public void Insertar(decimal CodFuenteRiesgo, decimal CodResiduoTipo, string ViaEvacuacion, decimal Cantidad, decimal CodUnidadMedida, string RecoleccionInterna) 
        {
            // Builds the audit text: for example, CodFuenteRiesgo=5 and CodResiduoTipo=2 give "
            // CodFuenteRiesgo=5 CodResiduoTipo=2 ..." and so on. A null ViaEvacuacion or
            // RecoleccionInterna makes ToString throw here, before the permission check or any
            // database work.
            string sCampos = " CodFuenteRiesgo=" + CodFuenteRiesgo.ToString() + " CodResiduoTipo=" + CodResiduoTipo.ToString() + " ViaEvacuacion=" + ViaEvacuacion.ToString() + " Cantidad=" + Cantidad.ToString() + " CodUnidadMedida=" + CodUnidadMedida.ToString() + " RecoleccionInterna=" + RecoleccionInterna.ToString();
            // The permission check runs before any binding; "I" here matches the "U", "S" and "D"
            // codes used by the other operations.
            Motor.Seguridad.Permiso("Residuo","I");
		    Motor.ValorParam(dcIns, "CodFuenteRiesgo", CodFuenteRiesgo);
		    Motor.ValorParam(dcIns, "CodResiduoTipo", CodResiduoTipo);
		    Motor.ValorParam(dcIns, "ViaEvacuacion", ViaEvacuacion);
		    Motor.ValorParam(dcIns, "Cantidad", Cantidad);
		    Motor.ValorParam(dcIns, "CodUnidadMedida", CodUnidadMedida);
		    Motor.ValorParam(dcIns, "RecoleccionInterna", RecoleccionInterna);
            Motor.EjecutarNoQuery(dcIns);
            // This line is reached only if the insert did not throw, so a failed insert leaves no
            // audit entry.
            Motor.Auditoria.Pista("SS","Residuo","I",sCampos);
        }
        /// <summary>
        /// Actualizar
        /// </summary>
        public void Actualizar(decimal CodFuenteRiesgo, decimal CodResiduoTipo, string ViaEvacuacion, decimal Cantidad, decimal CodUnidadMedida, string RecoleccionInterna) 
        {
            // Uses the same audit text as Insertar, with the same null behaviour for the two
            // string arguments.
            string sCampos = " CodFuenteRiesgo=" + CodFuenteRiesgo.ToString() + " CodResiduoTipo=" + CodResiduoTipo.ToString() + " ViaEvacuacion=" + ViaEvacuacion.ToString() + " Cantidad=" + Cantidad.ToString() + " CodUnidadMedida=" + CodUnidadMedida.ToString() + " RecoleccionInterna=" + RecoleccionInterna.ToString();
            Motor.Seguridad.Permiso("Residuo","U");
		    Motor.ValorParam(dcUpd, "CodFuenteRiesgo", CodFuenteRiesgo);
		    Motor.ValorParam(dcUpd, "CodResiduoTipo", CodResiduoTipo);
		    Motor.ValorParam(dcUpd, "ViaEvacuacion", ViaEvacuacion);
		    Motor.ValorParam(dcUpd, "Cantidad", Cantidad);
		    Motor.ValorParam(dcUpd, "CodUnidadMedida", CodUnidadMedida);
		    Motor.ValorParam(dcUpd, "RecoleccionInterna", RecoleccionInterna);
		    Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SS","Residuo","U",sCampos);
        }
        /// <summary>
        /// Seleccionar
        /// </summary>
        public void Seleccionar(decimal CodFuenteRiesgo)
        {
            string sCampos = " CodFuenteRiesgo=" + CodFuenteRiesgo.ToString();
            Motor.Seguridad.Permiso("Residuo","S");
		    Motor.ValorParam(dcSel, "CodFuenteRiesgo", CodFuenteRiesgo);
		    // Fills the Residuo_TSS table of dsResiduo through daDatos, whose select is dcSel with
		    // the key bound just above.
		    Motor.CargarDatos(dsResiduo, daDatos, "Residuo_TSS");
            Motor.Auditoria.Pista("SS","Residuo","S",sCampos);
        }
        /// <summary>
        /// Borrar
        /// </summary>
        public void Borrar(decimal CodFuenteRiesgo)
        {
            string sCampos = " CodFuenteRiesgo=" + CodFuenteRiesgo.ToString();
            Motor.Seguridad.Permiso("Residuo","D");
		    Motor.ValorParam(dcDel, "CodFuenteRiesgo", CodFuenteRiesgo);
		    Motor.EjecutarNoQuery(dcDel);
            // Runs only after the delete succeeds; the entry records just the key, even when no
            // row matched.
            Motor.Auditoria.Pista("SS","Residuo","D",sCampos);
        }
        /// <summary>
        /// DataSource.
        /// </summary>
        public System.Data.DataTable DataSource
        {
            get
            {
                // Returns the table held in dsResiduo, whose rows reflect the most recent
                // Seleccionar call.
                return dsResiduo.Tables["Residuo_TSS"];
            }
        }
    }
}
