using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Datos de la tabla [PuntoEmpleado_TPP]
    /// </summary>
    public class PuntoEmpleadoBD : BaseBD 
    {
        //campos obtenidos de los parametros de entrada
        private PuntoEmpleadoDs dsPuntoEmpleado;
        private PuntoEmpleadoDs dsPuntoEmpleadoAuditoria;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        public DataSet dsFiltro;  // objeto DataSet Filtro
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// All four commands share the single connection cnBD, and daDatos is bound to dcSel. Both
        /// Seleccionar overloads therefore reuse the same command, and each call overwrites the
        /// previous key values.
        /// </summary>
        public PuntoEmpleadoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsPuntoEmpleado = new PuntoEmpleadoDs();
            dsPuntoEmpleadoAuditoria = new PuntoEmpleadoDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            // The parameter for column PuntosTotales is named PuntoTotal. ValorParam must use that
            // exact name in Insertar, and the same holds for dcUpd in Actualizar.
            dcIns.CommandText = "Insert into PuntoEmpleado_TPP(CodEmpleado,CodSubCategoriaPunto,FechaAsignacion,FechaAplicacion,Puntos,Descripcion,Pendiente,FechaActoAdministrativo,NumActoAdministrativo,CodConcepto,TipoPunto,PuntosTotales,CodActoAdministrativo) "
            + "values(" + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "CodSubCategoriaPunto") + "," + Motor.CrearParam(dcIns, "FechaAsignacion", DbType.Date) + "," + Motor.CrearParam(dcIns, "FechaAplicacion", DbType.Date) + "," + Motor.CrearParam(dcIns, "Puntos")
            + "," + Motor.CrearParam(dcIns, "Descripcion") + "," + Motor.CrearParam(dcIns, "Pendiente") + "," + Motor.CrearParam(dcIns, "FechaActoAdministrativo",DbType.Date) + "," + Motor.CrearParam(dcIns, "NumActoAdministrativo") + "," + Motor.CrearParam(dcIns, "CodConcepto")
            + "," + Motor.CrearParam(dcIns, "TipoPunto") + "," + Motor.CrearParam(dcIns, "PuntoTotal") + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + ")";
 
             
                     
            // Only non-key columns are set. The row is located by CodEmpleado,
            // CodSubCategoriaPunto and FechaAsignacion, with FechaAsignacion bound as a date, so
            // changing a key value takes a delete and a new insert.
            dcUpd.CommandText = "Update PuntoEmpleado_TPP set Puntos=" + Motor.CrearParam(dcUpd, "Puntos")
            + ",Descripcion=" + Motor.CrearParam(dcUpd, "Descripcion") + ",Pendiente=" + Motor.CrearParam(dcUpd, "Pendiente")   + ",FechaAplicacion=" + Motor.CrearParam(dcUpd, "FechaAplicacion")
            + ",FechaActoAdministrativo=" + Motor.CrearParam(dcUpd, "FechaActoAdministrativo", DbType.Date) + ",NumActoAdministrativo=" + Motor.CrearParam(dcUpd, "NumActoAdministrativo") + ",CodConcepto=" + Motor.CrearParam(dcUpd, "CodConcepto") + ",TipoPunto=" + Motor.CrearParam(dcUpd, "TipoPunto") + ",PuntosTotales=" + Motor.CrearParam(dcUpd, "PuntoTotal") + ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo")
            + " where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + " And CodSubCategoriaPunto=" + Motor.CrearParam(dcUpd, "CodSubCategoriaPunto") + " And FechaAsignacion=" + Motor.CrearParam(dcUpd, "FechaAsignacion", DbType.Date);
            // Uses the same three-part key as the update and the select.
            dcDel.CommandText = "Delete from PuntoEmpleado_TPP " + 
            " where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") + " And CodSubCategoriaPunto=" + Motor.CrearParam(dcDel, "CodSubCategoriaPunto") + " And FechaAsignacion=" + Motor.CrearParam(dcDel, "FechaAsignacion", DbType.Date);
            // Same column list as the insert. It fills whichever data set CargarDatos is given.
            dcSel.CommandText = "Select CodEmpleado,CodSubCategoriaPunto,FechaAsignacion,FechaAplicacion,Puntos,Descripcion,Pendiente,FechaActoAdministrativo,NumActoAdministrativo,CodConcepto,TipoPunto,PuntosTotales,CodActoAdministrativo from PuntoEmpleado_TPP " +
            " where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") + " And CodSubCategoriaPunto=" + Motor.CrearParam(dcSel, "CodSubCategoriaPunto") + " And FechaAsignacion=" + Motor.CrearParam(dcSel, "FechaAsignacion", DbType.Date);
        }
        /// <summary>
        /// Connection, commands and the main data set are disposed only when disposing is true. The
        /// references are cleared either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsPuntoEmpleado.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsPuntoEmpleado = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Inserta un registro de PuntoEmpleado en la base de datos
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="CodEmpleado">
        /// Filtro CodEmpleado
        /// </param>
        /// <param name="CodSubCategoriaPunto">
        /// Clave primaria CodSubCategoriaPunto
        /// </param>
        /// <param name="FechaAsignacion">
        /// Clave primaria FechaAsignacion
        /// </param>
        /// <param name="FechaAplicacion">
        /// Campo FechaAplicacion
        /// </param>
        /// <param name="Puntos">
        /// Campo Puntos
        /// </param>
        /// <param name="Descripcion">
        /// Campo Descripcion
        /// </param>
        /// <param name="Pendiente">
        /// Campo Pendiente
        /// </param>
        /// <param name="FechaActoAdministrativo">
        /// Campo FechaActoAdministrativo
        /// </param>
        /// <param name="NumActoAdministrativo">
        /// Campo NumActoAdministrativo
        /// </param>
        /// <param name="CodConcepto">
        /// Campo CodConcepto
        /// </param>
        /// <param name="TipoPunto">
        /// Campo TipoPunto
        /// </param>
        /// <param name="PuntoTotal">
        /// Campo PuntosTotales
        /// </param>
        /// <param name="CodActoAdministrativo">
        /// Campo CodActoAdministrativo
        /// </param>
        public void Insertar(decimal CodEmpleado, decimal CodSubCategoriaPunto, DateTime FechaAsignacion, Object FechaAplicacion, Object Puntos, Object Descripcion, Object Pendiente, Object FechaActoAdministrativo, Object NumActoAdministrativo, Object CodConcepto, Object TipoPunto, Object PuntoTotal, Object CodActoAdministrativo)
        {
           // Permission is checked before any parameter is bound or any statement runs.
           Motor.Seguridad.Permiso("PuntoEmpleado", "I");
           Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
           Motor.ValorParam(dcIns, "CodSubCategoriaPunto", CodSubCategoriaPunto);
           Motor.ValorParam(dcIns, "FechaAsignacion", FechaAsignacion);
           Motor.ValorParam(dcIns, "FechaAplicacion", FechaAplicacion);
           Motor.ValorParam(dcIns, "Puntos", Puntos);
           Motor.ValorParam(dcIns, "Descripcion", Descripcion);
           Motor.ValorParam(dcIns, "Pendiente", Pendiente);
           Motor.ValorParam(dcIns, "FechaActoAdministrativo", FechaActoAdministrativo);
           Motor.ValorParam(dcIns, "NumActoAdministrativo", NumActoAdministrativo);
           Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
           Motor.ValorParam(dcIns, "TipoPunto", TipoPunto);
           Motor.ValorParam(dcIns, "PuntoTotal", PuntoTotal);
           Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
           Motor.EjecutarNoQuery(dcIns);
           // The row is read back after the insert, so the audit entry records the values as
           // stored rather than as passed.
           Seleccionar(CodEmpleado, CodSubCategoriaPunto, FechaAsignacion, false);
           String vNuevo = Motor.Auditoria.SerializarJson(dsPuntoEmpleadoAuditoria.Tables["PuntoEmpleado_TPP"]);
           // The audit entry is keyed by employee with action "I" and holds only a new value.
           Motor.Auditoria.Pista(CodEmpleado, "PP", "PuntoEmpleado", "I", vNuevo); 
        }
        /// <summary>
        /// Actualiza un registro en la tabla PuntoEmpleado
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="CodEmpleado">
        /// Filtro CodEmpleado
        /// </param>
        /// <param name="CodSubCategoriaPunto">
        /// Clave primaria CodSubCategoriaPunto
        /// </param>
        /// <param name="FechaAsignacion">
        /// Clave primaria FechaAsignacion
        /// </param>
        /// <param name="FechaAplicacion">
        /// Campo FechaAplicacion
        /// </param>
        /// <param name="Puntos">
        /// Campo Puntos
        /// </param>
        /// <param name="Descripcion">
        /// Campo Descripcion
        /// </param>
        /// <param name="Pendiente">
        /// Campo Pendiente
        /// </param>
        /// <param name="FechaActoAdministrativo">
        /// Campo FechaActoAdministrativo
        /// </param>
        /// <param name="NumActoAdministrativo">
        /// Campo NumActoAdministrativo
        /// </param>
        /// <param name="CodConcepto">
        /// Campo CodConcepto
        /// </param>
        /// <param name="TipoPunto">
        /// Campo TipoPunto
        /// </param>
        /// <param name="PuntoTotal">
        /// Campo PuntosTotales
        /// </param>
        /// <param name="CodActoAdministrativo">
        /// Campo CodActoAdministrativo
        /// </param>
        public void Actualizar(decimal CodEmpleado, decimal CodSubCategoriaPunto, DateTime FechaAsignacion, Object FechaAplicacion, Object Puntos, Object Descripcion, Object Pendiente, Object FechaActoAdministrativo, Object NumActoAdministrativo, Object CodConcepto, Object TipoPunto, Object PuntoTotal, Object CodActoAdministrativo)
        {
            // Permission is checked before the prior state is read or the update runs.
            Motor.Seguridad.Permiso("PuntoEmpleado", "U");
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "CodSubCategoriaPunto", CodSubCategoriaPunto);
            Motor.ValorParam(dcUpd, "FechaAsignacion", FechaAsignacion);
            Motor.ValorParam(dcUpd, "FechaAplicacion", FechaAplicacion);
            Motor.ValorParam(dcUpd, "Puntos", Puntos);
            Motor.ValorParam(dcUpd, "Descripcion", Descripcion);
            Motor.ValorParam(dcUpd, "Pendiente", Pendiente);
            Motor.ValorParam(dcUpd, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcUpd, "NumActoAdministrativo", NumActoAdministrativo);
            Motor.ValorParam(dcUpd, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcUpd, "TipoPunto", TipoPunto);
            Motor.ValorParam(dcUpd, "PuntoTotal", PuntoTotal);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            // The prior state must be read before dcUpd runs. If this read came after the update,
            // the old and new audit values would be identical.
            Seleccionar(CodEmpleado, CodSubCategoriaPunto, FechaAsignacion, false);
            String vViejo = Motor.Auditoria.SerializarJson(dsPuntoEmpleadoAuditoria.Tables["PuntoEmpleado_TPP"]);
            Motor.EjecutarNoQuery(dcUpd);
            // Read again after the update to capture the new state for the audit entry.
            Seleccionar(CodEmpleado, CodSubCategoriaPunto, FechaAsignacion, false);
            String vNuevo = Motor.Auditoria.SerializarJson(dsPuntoEmpleadoAuditoria.Tables["PuntoEmpleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "PuntoEmpleado", "U", vNuevo, vViejo); 
          
        }
        /// <summary>
        /// Selecciona un registro de PuntoEmpleado a partir de los parámetros dados
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="CodEmpleado">
        /// Filtro CodEmpleado
        /// </param>
        /// <param name="CodSubCategoriaPunto">
        /// Clave primaria CodSubCategoriaPunto
        /// </param>
        /// <param name="FechaAsignacion">
        /// Clave primaria FechaAsignacion
        /// </param>
        public void Seleccionar(decimal CodEmpleado, decimal CodSubCategoriaPunto, DateTime FechaAsignacion)
        {
            // This overload checks read permission and fills dsPuntoEmpleado, which is exposed
            // through DataSource. It then writes a read audit entry containing the loaded rows.
            Motor.Seguridad.Permiso("PuntoEmpleado", "S");
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "CodSubCategoriaPunto", CodSubCategoriaPunto);
            Motor.ValorParam(dcSel, "FechaAsignacion", FechaAsignacion);
            Motor.CargarDatos(dsPuntoEmpleado, daDatos,  "PuntoEmpleado_TPP");
            String v = Motor.Auditoria.SerializarJson(dsPuntoEmpleado.Tables["PuntoEmpleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "PuntoEmpleado", "S", v);

        }
        /// <summary>
        /// Selecciona un registro de PuntoEmpleado a partir de los parámetros dados
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="CodEmpleado">
        /// Filtro CodEmpleado
        /// </param>
        /// <param name="CodSubCategoriaPunto">
        /// Clave primaria CodSubCategoriaPunto
        /// </param>
        /// <param name="FechaAsignacion">
        /// Clave primaria FechaAsignacion
        /// </param>
        public void Seleccionar(decimal CodEmpleado, decimal CodSubCategoriaPunto, DateTime FechaAsignacion, bool esAuditoriaConsulta)
        {
            // The audit snapshot is loaded unless the provider is OracleDataClient and a
            // transaction is open. When the load is skipped, dsPuntoEmpleadoAuditoria keeps
            // whatever an earlier load left, and the caller's audit entry then holds that.
            if ((Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient) || ((Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient) && !Motor.TransaccionActiva))
            {
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "CodSubCategoriaPunto", CodSubCategoriaPunto);
            Motor.ValorParam(dcSel, "FechaAsignacion", FechaAsignacion);
            // Fills the audit data set, not dsPuntoEmpleado, so DataSource is unaffected. No
            // permission check or audit entry happens in this overload.
            Motor.CargarDatos(dsPuntoEmpleadoAuditoria, daDatos,  "PuntoEmpleado_TPP");
            }
            
        }
        /// <summary>
        /// Borra un registro de PuntoEmpleado a partir de los parámetros dados
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="CodEmpleado">
        /// Filtro CodEmpleado
        /// </param>
        /// <param name="CodSubCategoriaPunto">
        /// Clave primaria CodSubCategoriaPunto
        /// </param>
        /// <param name="FechaAsignacion">
        /// Clave primaria FechaAsignacion
        /// </param>
        public void Borrar(decimal CodEmpleado, decimal CodSubCategoriaPunto, DateTime FechaAsignacion)
        {
            Motor.Seguridad.Permiso("PuntoEmpleado", "D");
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "CodSubCategoriaPunto", CodSubCategoriaPunto);
            Motor.ValorParam(dcDel, "FechaAsignacion", FechaAsignacion);
            // The row is read before the delete because it no longer exists afterwards. The audit
            // entry stores an empty new value and the deleted row as the old value.
            Seleccionar(CodEmpleado, CodSubCategoriaPunto, FechaAsignacion, false);
            String vViejo = Motor.Auditoria.SerializarJson(dsPuntoEmpleadoAuditoria.Tables["PuntoEmpleado_TPP"]);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "PuntoEmpleado", "D", "", vViejo);
        }
        /// <summary>
        /// Crea un commando con los filtros especificados
        /// </summary>
        /// <remarks>
        /// </remarks>
        public IDbCommand CargarFiltro(Object CodEmpleado, Object CodCategoriaPunto, Object CodSubCategoriaPunto, String FechaAsignacion)
        {
            // Every condition starts with " AND ". The caller must place this text after a WHERE
            // clause that already has a condition.
            IDbCommand dc = Motor.CrearCommand(this.cnBD);
            {
                // An argument whose string form is empty is skipped. A null argument throws here,
                // so pass an empty string to omit a filter.
                if (CodEmpleado.ToString() != "") dc.CommandText += " AND CODEMPLEADO= " + Motor.CrearParam(dc, "CODEMPLEADO", CodEmpleado);
                if (CodCategoriaPunto.ToString() != "") dc.CommandText += " AND CODCATEGORIAPUNTO= " + Motor.CrearParam(dc, "CODCATEGORIAPUNTO", CodCategoriaPunto);
                if (CodSubCategoriaPunto.ToString() != "") dc.CommandText += " AND CODSUBCATEGORIAPUNTO= " + Motor.CrearParam(dc, "CODSUBCATEGORIAPUNTO", CodSubCategoriaPunto);
                // The date is written as a literal built from its short date string. Any time of
                // day is dropped, and the text format follows the current culture.
                if (Validar.EsFecha(FechaAsignacion))  dc.CommandText += " AND FECHAASIGNACION= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaAsignacion).ToShortDateString());
                return dc;
            }
        }
        /// <summary>
        /// DataSource del archivo dsFiltro
        /// </summary>
        /// <remarks>
        /// </remarks>
        public DataTable DataSourceFiltro
        {
            get {
                // Returns null when dsFiltro has no table named Filtro.
                return dsFiltro.Tables["Filtro"];
            }
        }
       /// <summary>
        /// DataSource del archivo dsPuntoEmpleado
        /// </summary>
        /// <remarks>
        /// </remarks>
        public DataTable DataSource
        {
            get
            {
                
                // Holds whatever the last call of the three-argument Seleccionar loaded.
                return dsPuntoEmpleado.Tables["PuntoEmpleado_TPP"];
            }
        }


       /// <summary>
       /// Metodo que permite obtener el valor que indica si maneja puntos
       /// </summary>
       /// <param name="CodCategoriaPunto"></param>
       /// <returns></returns>
        /// <remarks>
        /// </remarks>
        public Boolean ManejaPuntos(decimal CodCategoriaPunto)
        {
            String vSel;
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select ManejaPunto From CategoriaPunto_TPP Where CodCategoriaPunto=" + CodCategoriaPunto.ToString();
                vSel = Motor.LeerEscalar(dcSel, "N").ToString();  
                // Only an exact, case-sensitive "S" returns true. "N" or any other text returns
                // false.
                if (vSel == "S")
                    return true;

                return false;

            }
        }
       /// <summary>
       /// Metodo que obtiene el máximo puntos de la SubCategoria de Punto
       /// </summary>
       /// <param name="CodSubCategoriaPunto"></param>
       /// <returns></returns>
        /// <remarks>
        /// </remarks>
        public String MaximoPuntos(decimal CodSubCategoriaPunto)
        {
            String vSel;
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select MaximoPunto From SubCategoriaPunto_TPP Where CodSubCategoriaPunto=" + CodSubCategoriaPunto.ToString();
                // Returned as text, so callers must parse it before comparing it with point
                // totals.
                vSel = Motor.LeerEscalar(dcSel,0).ToString();
                return vSel;            
            }
        }

       /// <summary>
       /// Metodo que suma los puntos de acuerdo a le empleado y a la subcategoria
       /// </summary>
       /// <param name="CodEmpleado"></param>
       /// <param name="CodSubCategoriaPunto"></param>
       /// <returns></returns>
        /// <remarks>
        /// </remarks>
        public decimal SumaPuntos(decimal CodEmpleado, decimal CodSubCategoriaPunto)
        {

            String vSel;
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // Sums across every assignment date for the employee and subcategory. For example,
                // entries of 2.5 and 3 give 5.5.
                dcSel.CommandText = "Select Sum(Puntos) From PuntoEmpleado_TPP Where CodEmpleado=" + CodEmpleado.ToString() + " and CodSubCategoriaPunto=" + CodSubCategoriaPunto.ToString();
                vSel = Motor.LeerEscalar(dcSel, 0).ToString();

                // decimal.Parse uses the current culture, as did ToString above. Text that is not
                // a number throws FormatException.
                return decimal.Parse(vSel);
            }
        }

       /// <summary>
       /// Metodo que obtiene el concepto de la SubCategoria
       /// </summary>
       /// <param name="CodSubCategoriaPunto"></param>
       /// <returns></returns>
        /// <remarks>
        /// </remarks>
        public String Concepto(decimal CodSubCategoriaPunto)
        {
            String vSel = "Select CodConcepto From SubCategoriaPunto_TPP Where CodSubCategoriaPunto=" + CodSubCategoriaPunto.ToString();
            // The direct string cast throws InvalidCastException if the column comes back as
            // another type.
            String vResultado = (String)Motor.LeerEscalar(vSel, "");
            return vResultado;
        }

       /// <summary>
       /// Metodo que obtiene el contenido del TIpoPunto de la SubCategoria
       /// </summary>
       /// <param name="CodSubCategoriaPunto"></param>
       /// <returns></returns>
        /// <remarks>
        /// </remarks>
        public String ObtenerTipoPunto(decimal CodSubCategoriaPunto)
        {
            String vSel = "Select TipoPunto From SubCategoriaPunto_TPP Where CodSubCategoriaPunto=" + CodSubCategoriaPunto.ToString();
            // Same cast rule as in Concepto: the column must come back as a string.
            String vResultado = (String)Motor.LeerEscalar(vSel, "");
            return vResultado;
        }

       /// <summary>
       /// Metodo que obtiene el concepto
       /// </summary>
       /// <param name="CodConcepto"></param>
       /// <returns></returns>
        /// <remarks>
        /// </remarks>
        public String ValidarConcepto(String CodConcepto)
        {
            String vResultado;
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // The code is bound as a parameter, so it may contain any characters.
                dcSel.CommandText = "Select Concepto from Concepto_TCL where CodConcepto=" + Motor.CrearParam(dcSel, "CodConcepto", CodConcepto);
                vResultado = (String)Motor.LeerEscalar(dcSel, "");
            }
            return vResultado;
        }

        /// <summary>
        /// Metodo que obtiene la categoria a la que pertenece una subcategoria
        /// </summary>
        /// <param name="CodSubCategoriaPunto"></param>
        /// <returns></returns>
        /// <remarks>
        /// </remarks>
        public String ObtenerCategoria(decimal CodSubCategoriaPunto)
        {
            String vSel = "Select CodCategoriaPunto from SubCategoriaPunto_TPP where CodSubCategoriaPunto=" + CodSubCategoriaPunto.ToString();
            // The numeric category code is returned as text through ToString.
            String vResultado = Motor.LeerEscalar(vSel, 0).ToString();
            return vResultado;
        }

        /// <summary>
        /// Metodo que calcula una subcategoria correspondiente a la categoria 
        /// </summary>
        /// <param name="CodCategoriaPunto"></param>
        /// <param name="CodSubCategoriaPunto"></param>
        /// <returns></returns>
        /// <remarks>
        /// </remarks>
        public String CalculaSubCategoria(decimal CodCategoriaPunto, decimal CodSubCategoriaPunto)
        {
            // Both codes must match, so the subcategory code comes back only when it belongs to
            // the given category.
            String vSel = "Select CodSubCategoriaPunto from SubCategoriaPunto_TPP  Where CodCategoriaPunto=" + CodCategoriaPunto.ToString() + " and CodSubCategoriaPunto=" + CodSubCategoriaPunto.ToString();
            String vResultado = Motor.LeerEscalar(vSel, "").ToString();
            return vResultado;
        }

    }
}
