/*
 * Reads and updates the Email, Movil, HabilitadoParaLibranza and FechaAutorizacionLibranza fields
 * of Empleado_TPP for one CodEmpleado. The select and update commands are built once in the
 * constructor on a single connection and reused on every call. Loaded rows go into the
 * DatosLibranza table of the held dataset. Actualizar reloads that table before and after the
 * update so it can write before-and-after JSON snapshots to the audit trail. Because every load
 * overwrites the same table, after Actualizar it holds the updated row.
 */
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using System.Data;
using System.Linq;

namespace EvbeLio.EL.BD
{
    public class DatosLibranzaBD : EVROLIN.HG.BD.BaseBD
    {
        private System.Data.IDbConnection cnBD;
        private System.Data.IDbCommand dcSel;
        private System.Data.IDbCommand dcUpd;
        private DatosLibranzaDs dsDatosLibranza;

        public DatosLibranzaBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            this.dsDatosLibranza = new DatosLibranzaDs();

            this.cnBD = Motor.CrearConnection();
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            // Parameter names given to CrearParam here must match the names later passed to
            // ValorParam in Actualizar.
            dcUpd.CommandText = "Update Empleado_TPP set  " +
                     "Email= " + Motor.CrearParam(dcUpd, "Email") +
                    ", Movil= " + Motor.CrearParam(dcUpd, "Movil") +
                    ", HabilitadoParaLibranza= " + Motor.CrearParam(dcUpd, "HabilitadoParaLibranza") +
                    ", FechaAutorizacionLibranza= " + Motor.CrearParam(dcUpd, "FechaAutorizacionLibranza", System.Data.DbType.Date) +
                   " where  CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado");
            


            dcSel.CommandText = "Select " +
                "CodEmpleado,Email,Movil,HabilitadoParaLibranza, FechaAutorizacionLibranza " +
                " from Empleado_TPP " +
                " where  CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado");
                

        }
        public void Actualizar(string Email, string Movil, string HabilitadoParaLibranza, object FechaAutorizacionLibranza, decimal CodEmpleado)
        {

            Motor.ValorParam(dcUpd, "Email", Email);
            Motor.ValorParam(dcUpd, "Movil", Movil);
            Motor.ValorParam(dcUpd, "HabilitadoParaLibranza", HabilitadoParaLibranza);
            Motor.ValorParam(dcUpd, "FechaAutorizacionLibranza", FechaAutorizacionLibranza);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            // The first reload runs before EjecutarNoQuery so that jsonAntes captures the row as
            // it was. The second reload runs after it to produce jsonDespues. Reloading only
            // touches dcSel, so the values already set on dcUpd stay in place.
            SeleccionarPista(CodEmpleado);
            string jsonAntes= Motor.Auditoria.SerializarJson(this.dtDatosLibranza);
            Motor.EjecutarNoQuery(dcUpd);
            SeleccionarPista(CodEmpleado);
            string jsonDespues = Motor.Auditoria.SerializarJson(this.dtDatosLibranza);
            // The "after" snapshot is passed before the "before" snapshot, and "U" marks the entry
            // as an update.
            Motor.Auditoria.Pista("EL","HabilitaParaLibranzas","U", jsonDespues, jsonAntes);

        }
        public void Seleccionar(decimal CodEmpleado)
        {
            // This text goes only into the audit entry; the query itself filters through the
            // parameter.
            string Filtro = " CodEmpleado=" + CodEmpleado.ToString();
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.CargarDatos(this.dtDatosLibranza, dcSel);
            Motor.Auditoria.Pista("EL", "HabilitaParaLibranzas", "S", Filtro);
        }
        /// <summary>
        /// Loads the same way as Seleccionar but writes no audit entry, so Actualizar's snapshot
        /// reloads are not logged as separate selects.
        /// </summary>
        public void SeleccionarPista(decimal CodEmpleado)
        {
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.CargarDatos(this.dtDatosLibranza, dcSel);
        }

        /// <summary>
        /// Both load methods fill this table, which is looked up by name on every access.
        /// </summary>
        public DataTable dtDatosLibranza { get {return dsDatosLibranza.Tables["DatosLibranza"];} }
    }
}
