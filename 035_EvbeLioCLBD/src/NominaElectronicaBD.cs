/*
 * Data access for the NominaElectronica_TCL table. The constructor builds parameterized insert,
 * update and select commands that share one connection and one data adapter. Insertar and
 * Actualizar run their command, reload the rows for the same codPeticion into the shared dataset,
 * and send that table as JSON to the audit trail. Seleccionar comes in two forms: one checks the
 * "S" permission and audits the read, while the other skips both and may skip the load.
 */
using System.Data;
using System.Data.OracleClient;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Clase <see cref="NominaElectronicaBD"/>.
    /// Clase que implementa los métodos de acceso a los datos para la tabla NominaElectronica_TCL.
    /// </summary>
    public class NominaElectronicaBD : BaseBD
    {
        /// <summary>
        /// Shared result holder: each load fills its NominaElectronica_TCL table, and Insertar and
        /// Actualizar serialize whatever it holds after their reload.
        /// </summary>
        public NominaElectronicaDs dsNominaElectronica;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        public DataSet dsFiltro;
        public DataSet dscodPeticions;

        public NominaElectronicaBD(Motor MotorBD) : base(MotorBD)
        {
            dsNominaElectronica = new NominaElectronicaDs();
            // One connection is created here and bound to every command below, so they all run on
            // it.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel, so each load runs the select with the codPeticion value
            // that was last set on dcSel.
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcIns.CommandText =
                "Insert into NominaElectronica_TCL(codNominaElectronica,codPeticion,jsonPeticion,proveedor,idjob,urlServicio,estadoPeticion)" +
                " values(" + Motor.CrearParam(dcIns, "codNominaElectronica") + "," +
                Motor.CrearParam(dcIns, "codPeticion") + "," +
                Motor.CrearParam(dcIns, "jsonPeticion") + "," +
                Motor.CrearParam(dcIns, "proveedor") + "," +
                Motor.CrearParam(dcIns, "idjob") + "," +
                Motor.CrearParam(dcIns, "urlServicio") + "," +
                Motor.CrearParam(dcIns, "estadoPeticion") +
                ")";

            // Rows are matched by codNominaElectronica here, but the reloads that feed the audit
            // select by codPeticion. The audit data therefore holds every row sharing that
            // codPeticion, not only the updated one.
            dcUpd.CommandText =
                "Update NominaElectronica_TCL set codPeticion=" + Motor.CrearParam(dcUpd, "codPeticion") +
                    ",jsonPeticion=" + Motor.CrearParam(dcUpd, "jsonPeticion") +
                    ",proveedor=" + Motor.CrearParam(dcUpd, "proveedor") +
                    ",idjob=" + Motor.CrearParam(dcUpd, "idjob") +
                    ",urlServicio=" + Motor.CrearParam(dcUpd, "urlServicio") +
                    ",estadoPeticion=" + Motor.CrearParam(dcUpd, "estadoPeticion") +
                    " where codNominaElectronica=" + Motor.CrearParam(dcUpd, "codNominaElectronica");

            // Filtered by codPeticion, so the result can hold several rows, or none.
            dcSel.CommandText =
                "Select codNominaElectronica,codPeticion,jsonPeticion,proveedor,idjob,urlServicio,estadoPeticion from NominaElectronica_TCL "+
                " where codPeticion=" + Motor.CrearParam(dcSel, "codPeticion");
        }

        /// <summary>
        /// With disposing true, the connection, dataset and commands are disposed. The fields are
        /// set to null in either case, so the object cannot be used afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsNominaElectronica.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsNominaElectronica = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        #region metodos

        public void Insertar(decimal codNominaElectronica, decimal codPeticion, string jsonPeticion, string proveedor, string idjob, string urlServicio, string estadoPeticion)
        {
            // The permission check comes before any parameter is set or any command is run.
            Motor.Seguridad.Permiso("codPeticion", "I");

            Motor.ValorParam(dcIns, "codNominaElectronica", codNominaElectronica);
            Motor.ValorParam(dcIns, "codPeticion", codPeticion);
            Motor.ValorParam(dcIns, "jsonPeticion", jsonPeticion);
            Motor.ValorParam(dcIns, "proveedor", proveedor);
            Motor.ValorParam(dcIns, "idjob", idjob);
            Motor.ValorParam(dcIns, "urlServicio", urlServicio);
            Motor.ValorParam(dcIns, "estadoPeticion", estadoPeticion);

            Motor.EjecutarNoQuery(dcIns);
            // The reload uses the overload without permission or audit, so the "I" audit record
            // carries the table as it stands after the insert. Under OracleClient with an active
            // transaction the reload is skipped, and the serialized table keeps its earlier
            // contents.
            Seleccionar(codPeticion, true);
            string datos = Motor.Auditoria.SerializarJson(dsNominaElectronica.Tables["NominaElectronica_TCL"]);
            Motor.Auditoria.Pista("CL", "codPeticion", "I", datos);
        }

        public void Actualizar(decimal codNominaElectronica, decimal codPeticion, string jsonPeticion, string proveedor, string idjob, string urlServicio, string estadoPeticion)
        {
            string anterior = "";
            Motor.Seguridad.Permiso("codPeticion", "U");

            Motor.ValorParam(dcUpd, "codNominaElectronica", codNominaElectronica);
            Motor.ValorParam(dcUpd, "codPeticion", codPeticion);
            Motor.ValorParam(dcUpd, "jsonPeticion", jsonPeticion);
            Motor.ValorParam(dcUpd, "proveedor", proveedor);
            Motor.ValorParam(dcUpd, "idjob", idjob);
            Motor.ValorParam(dcUpd, "urlServicio", urlServicio);
            Motor.ValorParam(dcUpd, "estadoPeticion", estadoPeticion);

            // This snapshot is taken before the update runs and becomes the "previous" value
            // passed to Pista. The reload only touches dcSel, so the parameters already set on
            // dcUpd are kept.
            Seleccionar(codPeticion, true);
            anterior = Motor.Auditoria.SerializarJson(dsNominaElectronica.Tables["NominaElectronica_TCL"]);

            // Runs between the two reloads so the audit can compare the before and after states.
            Motor.EjecutarNoQuery(dcUpd);
            Seleccionar(codPeticion, true);
            string datos = Motor.Auditoria.SerializarJson(dsNominaElectronica.Tables["NominaElectronica_TCL"]);
            Motor.Auditoria.Pista("CL", "codPeticion", "U", datos, anterior);
        }

        public void Seleccionar(decimal codPeticion)
        {
            Motor.Seguridad.Permiso("codPeticion", "S");
            Motor.ValorParam(dcSel, "codPeticion", codPeticion);
            // The read is audited after the load, so the trail records the rows that were
            // returned.
            Motor.CargarDatos(dsNominaElectronica, daDatos, "NominaElectronica_TCL");

            string datos = Motor.Auditoria.SerializarJson(dsNominaElectronica.Tables["NominaElectronica_TCL"]);
            Motor.Auditoria.Pista("CL", "codPeticion", "S", datos);
        }

        public void Seleccionar(decimal codPeticion,bool auditoriaConsulta)
        {
            // Put simply, this loads unless the provider is OracleClient and a transaction is
            // active. For example, with SqlClient it always loads, while with OracleClient inside
            // a transaction it does nothing.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "codPeticion", codPeticion);
                Motor.CargarDatos(dsNominaElectronica, daDatos, "NominaElectronica_TCL");
            }
        }
        #endregion
    }
}
