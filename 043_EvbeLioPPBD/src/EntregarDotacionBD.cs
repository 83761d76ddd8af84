/*
 * Loads, updates and audits the delivery-detail rows in DotacionEntregaDet_TPP for one
 * NumVinculacion and delivery code. The constructor creates its commands on one shared connection
 * and fixes their SQL, so each call only assigns parameter values and runs them. Seleccionar fills
 * dsEntregarDotacion, and Actualizar uses the overload of Seleccionar that skips permissions and
 * audit to capture the table before and after its update, then writes both snapshots to the audit
 * trail. CargarFiltro builds a join query at run time from optional criteria and replaces
 * dsFiltro, which DataSourceFiltro exposes.
 */
using EVROLIN.HG.BD;
using System;
using System.Data;



namespace EvbeLio.PP.BD
{
    public class EntregarDotacionBD : BaseBD
    {
        /// <summary>
        /// Holds the detail rows that both Seleccionar overloads load and that the audit calls
        /// serialize.
        /// </summary>
        private EntregarDotacionDs dsEntregarDotacion;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcUpdEntrega;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Replaced on each CargarFiltro call and null until the first one.
        /// </summary>
        public DataSet dsFiltro;

        public EntregarDotacionBD(Motor MotorBD) : base(MotorBD)
        {
            dsEntregarDotacion = new EntregarDotacionDs();
            cnBD = Motor.CrearConnection();
            this.dcIns = Motor.CrearCommand(cnBD);
            this.dcUpd = Motor.CrearCommand(cnBD);
            this.dcUpdEntrega = Motor.CrearCommand(cnBD);
            this.dcDel = Motor.CrearCommand(cnBD);
            this.dcSel = Motor.CrearCommand(cnBD);
            this.daDatos = Motor.CrearDataAdapter(dcSel);
            // Both Seleccionar overloads fill the two placeholders before each load, and the join
            // adds the element name from ElementoDotacion_TPP.
            dcSel.CommandText = "Select ED.CodElementoDotacion,ED.ElementoDotacion,DED.Talla,DED.Cantidad from ElementoDotacion_TPP ED, DotacionEntregaDet_TPP DED " +
                                "where ED.CodElementoDotacion=DED.CodElementoDotacion And DED.CodDotacionEntrega=" + Motor.CrearParam(dcSel, "CodDotacionEntrega") + " And DED.NumVinculacion=" + Motor.CrearParam(dcSel, "NumVinculacion");
            // Matching on binding, delivery and element limits the change to that element's row
            // for one employee binding.
            dcUpd.CommandText = "Update DotacionEntregaDet_TPP "+
                                " SET FechaEntrega=" + Motor.CrearParam(dcUpd, "FechaEntrega") + "" +
                                " where NumVinculacion=" + Motor.CrearParam(dcUpd, "NumVinculacion") + "" +
                                " and CodDotacionEntrega=" + Motor.CrearParam(dcUpd, "CodDotacionEntrega") +" and CodElementoDotacion=" + Motor.CrearParam(dcUpd, "CodElemento");
            // Clears the delivery date by element and delivery code only, with no NumVinculacion
            // filter, so the matching rows of every binding in that delivery are reset.
            dcUpdEntrega.CommandText = "UPDATE DotacionEntregaDet_TPP " +
                                        " SET FechaEntrega=null " +
                                        "WHERE CodElementoDotacion=" + Motor.CrearParam(dcUpdEntrega, "CodElementoDotacion") +
                                        " And CodDotacionEntrega=" + Motor.CrearParam(dcUpdEntrega, "CodDotacionEntrega");
        }

        /// <summary>
        /// When disposing is true the connection, dataset and commands are released. The fields are
        /// set to null in either case before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();             
                dsEntregarDotacion.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;            
            dsEntregarDotacion = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Carga el detalle de la dotacion al empleado
        /// </summary>
        /// <param name="NumVinculacion">Numvinculacion del empleado</param>
        /// <param name="CodDotacionEntrega">consecutivo del cargue</param>
        public void Seleccionar(decimal NumVinculacion, decimal CodDotacionEntrega)
        {
            // Both permission checks run before any read, so a denied call loads nothing. The
            // loaded table is then serialized to JSON and logged as an 'S' audit entry.
            Motor.Seguridad.Permiso("DotacionEntrega", "S");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSel, "CodDotacionEntrega", CodDotacionEntrega);
            Motor.CargarDatos(dsEntregarDotacion, daDatos, "DotacionEntregaDet_TPP");
            string DatosAudi = Motor.Auditoria.SerializarJson(dsEntregarDotacion.Tables["DotacionEntregaDet_TPP"]);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "EntregarDotacion", "S", DatosAudi);
        }

        public void Seleccionar(decimal NumVinculacion, decimal CodDotacionEntrega, bool auditoriaConsulta)
        {
            // Loads without permission checks or audit. Under the Oracle client with an active
            // transaction the load is skipped and dsEntregarDotacion keeps what it held before.
            // Any other provider, or Oracle with no active transaction, reloads the table.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && Motor.TransaccionActiva == false))
            {
                Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSel, "CodDotacionEntrega", CodDotacionEntrega);
                Motor.CargarDatos(dsEntregarDotacion, daDatos, "DotacionEntregaDet_TPP");
            }
        }
        /// <summary>
        ///  Actualiza la fecha de entrega de la dotacion al empleado
        /// </summary>
        /// <param name="NumVinculacion">Numvinculacion del empleado</param>
        /// <param name="CodDotacionEntrega">consecutivo del cargue</param>
        /// <param name="CodElemento">codigo del elemento a entregar</param>
        /// <param name="FechaEntrega">fecha en que se entrega</param>
        public void Actualizar(decimal NumVinculacion, decimal CodDotacionEntrega, decimal CodElemento, DateTime FechaEntrega)
        {
            Motor.Seguridad.Permiso("DotacionEntrega", "U");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            Motor.ValorParam(dcUpd, "FechaEntrega", FechaEntrega);
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "CodDotacionEntrega", CodDotacionEntrega);
            Motor.ValorParam(dcUpd, "CodElemento", CodElemento);

            // Takes the snapshot before the update. dcSel is a separate command, so the dcUpd
            // parameters set above stay as they are.
            Seleccionar(NumVinculacion, CodDotacionEntrega, false);
            string DatosAnt = Motor.Auditoria.SerializarJson(dsEntregarDotacion.Tables["DotacionEntregaDet_TPP"]);
            Motor.EjecutarNoQuery(dcUpd);
            // Reloads after the update so the audit entry carries the new FechaEntrega next to the
            // earlier JSON.
            Seleccionar(NumVinculacion, CodDotacionEntrega, false);
            string DatosAct = Motor.Auditoria.SerializarJson(dsEntregarDotacion.Tables["DotacionEntregaDet_TPP"]);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "EntregarDotacion", "U", DatosAct, DatosAnt);
        }
  
        public void ActualizarElemento(decimal CodElementoDotacion, decimal CodDotacionEntrega)
        {
            // condi is only the text logged with the audit entry; the update itself uses the
            // parameters set below.
            string condi = " CodElementoDotacion=" + CodElementoDotacion.ToString() + " CodDotacionEntrega=" + CodDotacionEntrega.ToString();
            Motor.Seguridad.Permiso("DotacionEntrega", "D");
            Motor.ValorParam(dcUpdEntrega, "CodElementoDotacion", CodElementoDotacion);
            Motor.ValorParam(dcUpdEntrega, "CodDotacionEntrega", CodDotacionEntrega);          
            Motor.EjecutarNoQuery(dcUpdEntrega);
            Motor.Auditoria.Pista(CodElementoDotacion, "PP", "DotacionEntregaDet", "D", condi);
        }

        /// <summary>
        /// Carga el conjunto de datos filtro con los parametros a buscar
        /// </summary>
        public void CargarFiltro(object CodEmpleado, object CodDotacionEntrega, bool Entregados)
        {
            string selVar;
            string sWhere = "";
            // Each call creates a new command, adapter and EntregarDotacionFltDs, so results from
            // an earlier filter are not merged in.
            dcSelFiltro = Motor.CrearCommand(cnBD);

            dsFiltro = new EntregarDotacionFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

      

            selVar = "Select ED.CodElementoDotacion, ED.ElementoDotacion ElementoDotacion, DED.Talla, DED.Cantidad, "+
                     "DE.Estado, DED.FechaEntrega, V.Vinculacion, DE.CodDotacionEntrega, E.CodEmpleado " +
                     " From ElementoDotacion_TPP ED, DotacionEntregaDet_TPP DED, DotacionEntrega_TPP DE, "+
                     " Vinculacion_VIPP V, Empleado_TPP E " +
                     " Where DED.CodElementoDotacion=ED.CodElementoDotacion "+
                     " and DE.CodDotacionEntrega=DED.CodDotacionEntrega "+
                     " and DED.NumVinculacion=V.NumVinculacion and V.CodEmpleado=E.CodEmpleado";

            // An empty string skips a criterion, and the value given as CodEmpleado is compared
            // with DED.NumVinculacion. For example, an empty CodDotacionEntrega, CodEmpleado 12
            // and Entregados false return the undelivered elements of binding 12 whose delivery
            // has Estado 'P'.
            if (CodDotacionEntrega.ToString() != "")
                sWhere = sWhere + " and DED.CodDotacionEntrega= " + Motor.CrearParam(dcSelFiltro, "CodDotacionEntrega", CodDotacionEntrega.ToString());
            if (CodEmpleado.ToString() != "")
                sWhere = sWhere + " and DED.NumVinculacion= " + Motor.CrearParam(dcSelFiltro, "NumVinculacion", CodEmpleado.ToString());
            if (Entregados)
            {
                sWhere = sWhere + " and DED.FechaEntrega is not null";
            }else
            {
                sWhere = sWhere + " and DED.FechaEntrega is null and DE.Estado='P' ";
            }

            // Appends the criteria after the fixed joins, each starting with " and ", and sorts by
            // delivery date, newest first.
            dcSelFiltro.CommandText = selVar + sWhere + " order by DED.FechaEntrega DESC";
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }
        public IDbCommand CargarFiltroII(object CodEmpleado, object CodDotacionEntrega, bool Entregados)
        {
            IDbCommand dcS;
      
            // The command starts with empty text, so the returned text holds only the " and ..."
            // criteria with their parameters and cannot run as a full statement on its own.
            dcS = Motor.CrearCommand(cnBD);
            {
                if (CodDotacionEntrega.ToString() != "")
                    dcS.CommandText = dcS.CommandText + " and CodDotacionEntrega= " + Motor.CrearParam(dcS, "CodDotacionEntrega", CodDotacionEntrega.ToString());
                if (CodEmpleado.ToString() != "")
                    dcS.CommandText = dcS.CommandText + " and NumVinculacion= " + Motor.CrearParam(dcS, "NumVinculacion", CodEmpleado.ToString());
                if (Entregados)
                    dcS.CommandText = dcS.CommandText + " and FechaEntrega is not null";
                else
                    dcS.CommandText = dcS.CommandText + " and FechaEntrega is null and Estado='P' ";
            }
            return dcS;
        }

    public DataTable DataSourceFiltro
        {
            // Throws NullReferenceException if read before CargarFiltro has created dsFiltro.
            get { return dsFiltro.Tables["Filtro"]; }
        }
        public DataTable DataSource
        {
            get { return dsEntregarDotacion.Tables["DotacionEntrega_TPP"]; }
        }

        /// <summary>
        /// Reads the Empleado column of Empleado_VIPP for the given code through LeerEscalar,
        /// passing an empty string as its second argument, and casts the result to string.
        /// </summary>
        public string ValidarEmpleado(decimal CodEmpleado)
        {
            string strValidar;
            using (IDbCommand dcS = Motor.CrearCommand(cnBD))
            {
                dcS.CommandText = "Select Empleado from Empleado_VIPP where CodEmpleado=" + Motor.CrearParam(dcS, "CodEmpleado", CodEmpleado.ToString());
                strValidar = (string)Motor.LeerEscalar(dcS, "");
            }
            return strValidar;

        }
    }
}
