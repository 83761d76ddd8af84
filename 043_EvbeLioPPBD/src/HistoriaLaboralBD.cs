/*
 * Reads and writes employment-history rows in HistoriaLaboral_TPP, each identified by the pair
 * CodEmpleado and Consecutivo. The constructor builds the insert, update, delete and select
 * commands once on one shared connection, and each call only sets their parameter values.
 * Insertar, Actualizar and Borrar check a permission, run their command and record an audit trail.
 * That trail holds JSON snapshots of the row, reloaded into a separate audit dataset through the
 * three-argument Seleccionar. The file also has country and city lookups, a builder for filter
 * conditions, and three LsSel subclasses bound to code tables.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class HistoriaLaboralBD: BaseBD
    {
        /// <summary>
        /// Holds the rows loaded by the public two-argument Seleccionar; DataSource exposes them.
        /// </summary>
        private HistoriaLaboralDs dsHistoriaLaboral;
        /// <summary>
        /// Filled only by the three-argument Seleccionar and serialized for audit trails, so taking
        /// before and after snapshots never replaces what DataSource shows.
        /// </summary>
        private HistoriaLaboralDs dsHistoriaLaboralAuditoria;
        /// <summary>
        /// The four commands get their SQL text and parameters once in the constructor; the public
        /// methods only assign values before running them.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Every command built here, including the short-lived lookup commands, runs on this one
        /// connection.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so both Seleccionar overloads fill with whatever key values were last set
        /// on dcSel.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        public DataSet dsFiltro;

        /// <summary>
        /// CrearParam registers a parameter on the command and returns its placeholder text, which
        /// is concatenated into the SQL; the names used here must match the later ValorParam calls
        /// exactly.
        /// </summary>
        public HistoriaLaboralBD(Motor MotorBD) : base(MotorBD)
        {
            dsHistoriaLaboral= new HistoriaLaboralDs();
            dsHistoriaLaboralAuditoria= new HistoriaLaboralDs();
            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            daDatos = Motor.CrearDataAdapter(dcSel);

            // Twenty columns, in the same order as the values list; only FechaIni and FechaFin get
            // an explicit DbType.Date, the rest use whatever CrearParam defaults to.
            dcIns.CommandText="Insert into HistoriaLaboral_TPP("+
            "CodEmpleado,Consecutivo,FechaIni,FechaFin,Cargo,"+
            "Dependencia,Empresa,CodOcupacionTipo,CodDedicacionLaboral,CodCausaRetiro,"+
            "TiempoEfectivo,CodMedidaTiempo,EmpresaTipo,CodCiudad,Direccion,"+
            "EMail,Telefono,Nombrecontacto, Telefonocontacto,OBS) values("+
            Motor.CrearParam(dcIns, "CodEmpleado") +","+
            Motor.CrearParam(dcIns, "Consecutivo") +","+
            Motor.CrearParam(dcIns, "FechaIni", DbType.Date) +","+
            Motor.CrearParam(dcIns, "FechaFin", DbType.Date) +","+
            Motor.CrearParam(dcIns, "Cargo") +","+
            Motor.CrearParam(dcIns, "Dependencia") +","+
            Motor.CrearParam(dcIns, "Empresa") +","+
            Motor.CrearParam(dcIns, "CodOcupacionTipo") +","+
            Motor.CrearParam(dcIns, "CodDedicacionLaboral") +","+
            Motor.CrearParam(dcIns, "CodCausaRetiro") +","+
            Motor.CrearParam(dcIns, "TiempoEfectivo") +","+
            Motor.CrearParam(dcIns, "CodMedidaTiempo") +","+
            Motor.CrearParam(dcIns, "EmpresaTipo") +","+
            Motor.CrearParam(dcIns, "CodCiudad") +","+
            Motor.CrearParam(dcIns, "Direccion") +","+
            Motor.CrearParam(dcIns, "EMail") +","+
            Motor.CrearParam(dcIns, "Telefono") +","+
            Motor.CrearParam(dcIns, "Nombrecontacto") +","+
            Motor.CrearParam(dcIns, "Telefonocontacto") +","+
            Motor.CrearParam(dcIns, "OBS") +")";

// Sets every non-key column; the two key columns appear only in the WHERE clause, so this command
// cannot change a row's identity.
dcUpd.CommandText="Update HistoriaLaboral_TPP set "+
            "FechaIni=" +Motor.CrearParam(dcUpd, "FechaIni", DbType.Date) +","+
            "FechaFin=" +Motor.CrearParam(dcUpd, "FechaFin", DbType.Date) +","+
            "Cargo=" +Motor.CrearParam(dcUpd, "Cargo") +","+
            "Dependencia=" +Motor.CrearParam(dcUpd, "Dependencia") +","+
            "Empresa=" +Motor.CrearParam(dcUpd, "Empresa") +","+
            "CodOcupacionTipo=" +Motor.CrearParam(dcUpd, "CodOcupacionTipo") +","+
            "CodDedicacionLaboral=" +Motor.CrearParam(dcUpd, "CodDedicacionLaboral") +","+
            "CodCausaRetiro=" +Motor.CrearParam(dcUpd, "CodCausaRetiro") +","+
            "TiempoEfectivo=" +Motor.CrearParam(dcUpd, "TiempoEfectivo") +","+
            "CodMedidaTiempo=" +Motor.CrearParam(dcUpd, "CodMedidaTiempo") +","+
            "EmpresaTipo=" +Motor.CrearParam(dcUpd, "EmpresaTipo") +","+
            "CodCiudad=" +Motor.CrearParam(dcUpd, "CodCiudad") +","+
            "Direccion=" +Motor.CrearParam(dcUpd, "Direccion") +","+
            "EMail=" +Motor.CrearParam(dcUpd, "EMail") +","+
            "Telefono=" +Motor.CrearParam(dcUpd, "Telefono") +","+
            "Nombrecontacto=" +Motor.CrearParam(dcUpd, "Nombrecontacto") +","+
            "Telefonocontacto=" +Motor.CrearParam(dcUpd, "Telefonocontacto") +","+
            "OBS=" +Motor.CrearParam(dcUpd, "OBS") +" where "+
            " CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + 
            " And Consecutivo=" + Motor.CrearParam(dcUpd, "Consecutivo");

          // Removes at most the single row matching the composite key.
          dcDel.CommandText = "Delete from HistoriaLaboral_TPP " + 
            " where "+
            " CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") + 
            " And Consecutivo=" + Motor.CrearParam(dcDel, "Consecutivo");

          // Selects the same column list as the insert, so audit snapshots contain the whole row.
          dcSel.CommandText = "Select CodEmpleado,Consecutivo,FechaIni,FechaFin,Cargo,Dependencia,Empresa,CodOcupacionTipo,CodDedicacionLaboral,CodCausaRetiro,TiempoEfectivo,CodMedidaTiempo,EmpresaTipo,CodCiudad,Direccion,EMail,Telefono,Nombrecontacto,Telefonocontacto,OBS " +
            " from HistoriaLaboral_TPP " + 
            " where "+
            " CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") + 
            " And Consecutivo=" + Motor.CrearParam(dcSel, "Consecutivo");

        }

        /// <summary>
        /// Managed members are disposed only when disposing is true, but the fields are nulled in
        /// both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsHistoriaLaboral.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsHistoriaLaboral= null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Arguments typed Object are handed to ValorParam as given; the Decimal, DateTime and
        /// String ones always carry a value of that type.
        /// </summary>
        public void Insertar(

        Decimal CodEmpleado
,  Decimal Consecutivo
,  System.DateTime FechaIni
,  Object FechaFin
,  String Cargo
,  Object Dependencia
,  String Empresa
,  Decimal CodOcupacionTipo
,  Decimal CodDedicacionLaboral
,  Decimal CodCausaRetiro
,  Object TiempoEfectivo
,  Object CodMedidaTiempo
,  String EmpresaTipo
,  Decimal CodCiudad
,  Object Direccion
,  Object EMail
,  Object Telefono
,  Object NomContacto
,  Object TelContacto
,  Object Obs
)
        {
            // Runs before any parameter is assigned or SQL executed.
            Motor.Seguridad.Permiso("HistoriaLaboral", "I");

            Motor.ValorParam(dcIns, "CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcIns, "Consecutivo",Consecutivo);
            Motor.ValorParam(dcIns, "FechaIni",FechaIni);
            Motor.ValorParam(dcIns, "FechaFin",FechaFin);
            Motor.ValorParam(dcIns, "Cargo",Cargo);
            Motor.ValorParam(dcIns, "Dependencia",Dependencia);
            Motor.ValorParam(dcIns, "Empresa",Empresa);
            Motor.ValorParam(dcIns, "CodOcupacionTipo",CodOcupacionTipo);
            Motor.ValorParam(dcIns, "CodDedicacionLaboral",CodDedicacionLaboral);
            Motor.ValorParam(dcIns, "CodCausaRetiro",CodCausaRetiro);
            Motor.ValorParam(dcIns, "TiempoEfectivo",TiempoEfectivo);
            Motor.ValorParam(dcIns, "CodMedidaTiempo",CodMedidaTiempo);
            Motor.ValorParam(dcIns, "EmpresaTipo",EmpresaTipo);
            Motor.ValorParam(dcIns, "CodCiudad",CodCiudad);
            Motor.ValorParam(dcIns, "Direccion",Direccion);
            Motor.ValorParam(dcIns, "EMail",EMail);
            Motor.ValorParam(dcIns, "Telefono",Telefono);
            Motor.ValorParam(dcIns, "Nombrecontacto",NomContacto);
            Motor.ValorParam(dcIns, "Telefonocontacto",TelContacto);
            Motor.ValorParam(dcIns, "OBS",Obs);
            
            Motor.EjecutarNoQuery(dcIns);




        // Reloads the just-inserted row into the audit dataset so the trail records what was
        // actually stored.
        Seleccionar(CodEmpleado
,Consecutivo
,false);

        String pj= Motor.Auditoria.SerializarJson(dsHistoriaLaboralAuditoria.Tables["HistoriaLaboral_TPP"]);

        // An insert trail carries only the new image of the row.
        Motor.Auditoria.Pista(CodEmpleado, "PP", "HistoriaLaboral", "I", pj); }   


/// <summary>
/// Records before and after images around the update.
/// </summary>
public void Actualizar(

        Decimal CodEmpleado
,  Decimal Consecutivo
,  System.DateTime FechaIni
,  Object FechaFin
,  String Cargo
,  Object Dependencia
,  String Empresa
,  Decimal CodOcupacionTipo
,  Decimal CodDedicacionLaboral
,  Decimal CodCausaRetiro
,  Object TiempoEfectivo
,  Object CodMedidaTiempo
,  String EmpresaTipo
,  Decimal CodCiudad
,  Object Direccion
,  Object EMail
,  Object Telefono
,  Object NomContacto
,  Object TelContacto
,  Object Obs
)
        {
            Motor.Seguridad.Permiso("HistoriaLaboral", "U");

            Motor.ValorParam(dcUpd, "CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcUpd, "Consecutivo",Consecutivo);
            Motor.ValorParam(dcUpd, "FechaIni",FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin",FechaFin);
            Motor.ValorParam(dcUpd, "Cargo",Cargo);
            Motor.ValorParam(dcUpd, "Dependencia",Dependencia);
            Motor.ValorParam(dcUpd, "Empresa",Empresa);
            Motor.ValorParam(dcUpd, "CodOcupacionTipo",CodOcupacionTipo);
            Motor.ValorParam(dcUpd, "CodDedicacionLaboral",CodDedicacionLaboral);
            Motor.ValorParam(dcUpd, "CodCausaRetiro",CodCausaRetiro);
            Motor.ValorParam(dcUpd, "TiempoEfectivo",TiempoEfectivo);
            Motor.ValorParam(dcUpd, "CodMedidaTiempo",CodMedidaTiempo);
            Motor.ValorParam(dcUpd, "EmpresaTipo",EmpresaTipo);
            Motor.ValorParam(dcUpd, "CodCiudad",CodCiudad);
            Motor.ValorParam(dcUpd, "Direccion",Direccion);
            Motor.ValorParam(dcUpd, "EMail",EMail);
            Motor.ValorParam(dcUpd, "Telefono",Telefono);
            Motor.ValorParam(dcUpd, "Nombrecontacto",NomContacto);
            Motor.ValorParam(dcUpd, "Telefonocontacto",TelContacto);
            Motor.ValorParam(dcUpd, "OBS",Obs);
            // The before-image is loaded after dcUpd's values are set but before it runs, so
            // pjAntes still holds the old column values.
            Seleccionar(CodEmpleado
,Consecutivo
,false);
        String pjAntes= Motor.Auditoria.SerializarJson(dsHistoriaLaboralAuditoria.Tables["HistoriaLaboral_TPP"]);            

        // Executed between the two snapshots; moving it would make both images identical.
        Motor.EjecutarNoQuery(dcUpd);




        // Same key again, now reading the updated row for the after-image.
        Seleccionar(CodEmpleado
,Consecutivo
,false);
        String pjDespues= Motor.Auditoria.SerializarJson(dsHistoriaLaboralAuditoria.Tables["HistoriaLaboral_TPP"]);
        // Argument order is new image first, then old image.
        Motor.Auditoria.Pista(CodEmpleado, "PP", "HistoriaLaboral", "U", pjDespues,pjAntes); } 

/// <summary>
/// Checks the "S" permission, fills the DataSource dataset and writes a consult trail, so every
/// call leaves an audit entry.
/// </summary>
public void  Seleccionar(
        Decimal CodEmpleado
,  Decimal Consecutivo)
        {
            Motor.Seguridad.Permiso("HistoriaLaboral", "S");

            Motor.ValorParam(dcSel, "CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcSel, "Consecutivo",Consecutivo);
            
            Motor.CargarDatos(dsHistoriaLaboral, daDatos, "HistoriaLaboral_TPP");

        String pj= Motor.Auditoria.SerializarJson(dsHistoriaLaboral.Tables["HistoriaLaboral_TPP"]);

        Motor.Auditoria.Pista(CodEmpleado, "PP", "HistoriaLaboral", "S", pj); }   
        
        /// <summary>
        /// Internal snapshot loader: no permission check and no trail of its own; the callers
        /// serialize the result.
        /// </summary>
        public void  Seleccionar(
        Decimal CodEmpleado
,  Decimal Consecutivo,
        Boolean auditoriaConsulta)
        {
            // The condition reduces to "not OracleClient with an active transaction"; e.g.
            // OracleClient inside a transaction skips the load, and the audit dataset keeps
            // whatever an earlier call left in it.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient
                || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSel, "Consecutivo", Consecutivo);

                // Fills the audit dataset, not the one behind DataSource.
                Motor.CargarDatos(dsHistoriaLaboralAuditoria, daDatos, "HistoriaLaboral_TPP");
            }

        }

        /// <summary>
        /// Returns the Pais value of Pais_TH for the given CodPais through a scalar read, cast to
        /// String.
        /// </summary>
        public String ValidarPais(Decimal Pais)
        {
            String aux = "";

            // A throwaway command on the shared connection, disposed by the using block after the
            // scalar read.
            using (IDbCommand dcCPais = Motor.CrearCommand(this.cnBD))
            {
                dcCPais.CommandText = "Select Pais from Pais_TH "+
                "where CodPais=" + Motor.CrearParam(dcCPais, "CodPais", Pais);

                aux = (String)Motor.LeerEscalar(dcCPais, "");
            }

            return aux;

        }

        /// <summary>
        /// Looks up the country code of a city in PAISXCUIDAD_VITH, converted by ConvChar so the
        /// scalar can be cast to String.
        /// </summary>
        public String BuscarPais(Decimal Ciudad)
        {
            String aux="";

            using (IDbCommand dcCPais = Motor.CrearCommand(this.cnBD))
            {
                dcCPais.CommandText = "SELECT " + Motor.Sql.ConvChar("CODPAIS") + "FROM PAISXCUIDAD_VITH WHERE CODCIUDAD=" + Motor.CrearParam(dcCPais, "CODCIUDAD", Ciudad);
        
                aux = (String)Motor.LeerEscalar(dcCPais, "");
            }

            return aux;

        }

        /// <summary>
        /// Returns the city name only when that city code is paired with the given country code in
        /// PAISXCUIDAD_VITH.
        /// </summary>
        public String BuscarCiudadPais(Decimal Ciudad, Decimal Pais)
        {
            String aux="";

            using (IDbCommand dcCPais = Motor.CrearCommand(this.cnBD))
            {
                dcCPais.CommandText = "SELECT " + Motor.Sql.ConvChar("Ciudad") + " as Ciudad FROM PAISXCUIDAD_VITH WHERE CODCIUDAD=" + 
                Motor.CrearParam(dcCPais, "CODCIUDAD", Ciudad)+ " and CODPAIS= " +Motor.CrearParam(dcCPais,"CODPAIS",Pais);
        
                aux = (String)Motor.LeerEscalar(dcCPais, "");
            }

            return aux;

        }

        /// <summary>
        /// The before-image must be taken before the delete, since the row is gone afterwards.
        /// </summary>
        public void Borrar(
        Decimal CodEmpleado
,  Decimal Consecutivo
)
        {
            Motor.Seguridad.Permiso("HistoriaLaboral", "D");

            Motor.ValorParam(dcDel, "CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcDel, "Consecutivo",Consecutivo);
            Seleccionar(CodEmpleado
,Consecutivo
,false);
        String pj= Motor.Auditoria.SerializarJson(dsHistoriaLaboralAuditoria.Tables["HistoriaLaboral_TPP"]);
        Motor.EjecutarNoQuery(dcDel);

        // The new image is passed as "" and the old image follows it, matching the argument order
        // used by Actualizar.
        Motor.Auditoria.Pista(CodEmpleado, "PP", "HistoriaLaboral", "D", "", pj); }
        
        

        public System.Data.IDbCommand CargarFiltro(

            Object CodEmpleado
,  Object Cargo
,  Object EmpresaTipo
,  Object CodOcupacionTipo
,  Object CodCiudad
)
        {
            System.Data.IDbCommand dcAux;
            dcAux = Motor.CrearCommand(this.cnBD);
            {
                if (CodEmpleado.ToString() != "")
                    dcAux.CommandText += " AND CODEMPLEADO= " + Motor.CrearParam(dcAux, "CODEMPLEADO", CodEmpleado.ToString());
                // DividirParaLike returns the condition text for the CARGO column and attaches its
                // parameters to dcAux.
                if (Cargo.ToString() != "")
                    dcAux.CommandText += " AND " + Motor.Sql.DividirParaLike(Cargo.ToString(), "CARGO", dcAux);
                if (EmpresaTipo.ToString() != "(todo)")
                    dcAux.CommandText += " AND EMPRESATIPO= " + Motor.CrearParam(dcAux, "EMPRESATIPO", EmpresaTipo.ToString());
                if (CodOcupacionTipo.ToString() != "")
                    dcAux.CommandText += " AND CODOCUPACIONTIPO=" + Motor.CrearParam(dcAux, "CODOCUPACIONTIPO", CodOcupacionTipo.ToString());
                if (CodCiudad.ToString() != "")
                    dcAux.CommandText += " AND CODCIUDAD=" + Motor.CrearParam(dcAux, "CODCIUDAD", CodCiudad.ToString());
            }
            return dcAux;
           
        }
        

        /// <summary>
        /// Returns the "Filtro" table of the public dsFiltro field.
        /// </summary>
        public DataTable DataSourceFiltro          {             get {                 return dsFiltro.Tables["Filtro"];             }         } 
         /// <summary>
         /// The table filled by the two-argument Seleccionar; it is empty until that method has
         /// run.
         /// </summary>
         public DataTable DataSource
        {
            get
            {
                return dsHistoriaLaboral.Tables["HistoriaLaboral_TPP"];
            }
        }
        
    }

    /// <summary>
    /// Binds LsSel to OcupacionTipo_TPP, with CodOcupacionTipo as the code column and OcupacionTipo
    /// as the description; AgregarItemTodo is assigned after the base constructor has run.
    /// </summary>
    public class OcupacionTipoLsSel : LsSel
    {
        public OcupacionTipoLsSel(Motor MotorBD, Boolean AgregarItemTodo) : 
            base(MotorBD , "OcupacionTipo_TPP", "CodOcupacionTipo", "OcupacionTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    /// <summary>
    /// Same pattern as OcupacionTipoLsSel, over DedicacionLaboral_TPP.
    /// </summary>
    public class DedicacionLaboralLsSel : LsSel
    {
        public DedicacionLaboralLsSel(Motor MotorBD, Boolean AgregarItemTodo) : 
            base(MotorBD , "DedicacionLaboral_TPP", "CodDedicacionLaboral", "DedicacionLaboral", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    /// <summary>
    /// Same pattern, over CausaRetiro_TPP with CodCausaRetiro and CausaRetiro.
    /// </summary>
    public class CausaRetiroLsSel : LsSel
    {
        public CausaRetiroLsSel(Motor MotorBD, Boolean AgregarItemTodo) : 
            base(MotorBD , "CausaRetiro_TPP", "CodCausaRetiro", "CausaRetiro", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
