/*
 * Maintains rows of Formulario_TH through four SQL commands prepared once in the constructor on a
 * single shared connection. Insertar, Actualizar, Seleccionar and Borrar each follow the same
 * order: check permission through Motor.Seguridad, bind the values, run the statement, then write
 * an audit entry. Seleccionar loads its result into an internal dataset, which DataSource exposes,
 * so it must run before DataSource is read. Separate helpers build WHERE fragments that start with
 * " AND " and fix the type to TIPO_DAT. ObtenerFormularioTipo runs such a fragment against
 * FORMULARIO_VUHG after "WHERE 1=1".
 */
using System.Data;
using System.Data.OracleClient;
using System.Security.Cryptography;
using System.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PP.Modelo;

namespace EVROLIN.HG.BD
{
    public class FormularioBD: BaseBD
    {
        public const string TIPO_FRM = "FRM";
        public const string TIPO_PRO = "PRO";
        public const string TIPO_DAT = "DAT";
        
        /// <summary>
        /// Holds the table loaded by Seleccionar under the name "Formulario_TH". DataSource reads
        /// it back by that name.
        /// </summary>
        private FormularioDs dsParam;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so the CodFormulario value bound on dcSel in Seleccionar is what limits the
        /// rows this adapter loads.
        /// </summary>
        private IDbDataAdapter daDatos;

        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        private FormularioFltDs dsFiltro;
        
        /// <summary>
        /// Every command shares cnBD. Parameters are declared here by name only, and each public
        /// method later fills them through ValorParam, so the names used there must match the ones
        /// declared here.
        /// </summary>
        public FormularioBD(Motor MotorBD):base(MotorBD)
        {
            dsParam = new FormularioDs();
         
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFiltro = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcIns.CommandText = "Insert into Formulario_TH("
                                                 + "CodFormulario,"
                                                 + "FormularioTipo,"
                                                 + "Param,"
                                                 + "Estado,"
                                                 + "Formula,"
                                                 + "Formula2) "
                                                 + "values("
                                                 + Motor.CrearParam(dcIns, "CodFormulario") + ","
                                                 + Motor.CrearParam(dcIns, "FormularioTipo")  + ","
                                                 + Motor.CrearParam(dcIns, "Param") + ","
                                                 + Motor.CrearParam(dcIns, "Estado") + ","
                                                 + Motor.CrearParam(dcIns, "Formula") + ","
                                                 + Motor.CrearParam(dcIns, "Formula2") +")";

            // Keyed only by CodFormulario. Every other column, including Formula and Formula2, is
            // overwritten with whatever the caller passes.
            dcUpd.CommandText = "Update Formulario_TH set "
                                                 + "FormularioTipo=" + Motor.CrearParam(dcUpd, "FormularioTipo")  + ","
                                                 + "Param=" + Motor.CrearParam(dcUpd, "Param") + ","
                                                 + "Estado=" + Motor.CrearParam(dcUpd, "Estado") + ","
                                                 + "Formula=" + Motor.CrearParam(dcUpd, "Formula") + ","
                                                 + "Formula2=" + Motor.CrearParam(dcUpd, "Formula2") + " where "
                                                 + "CodFormulario=" + Motor.CrearParam(dcUpd, "CodFormulario");

            dcDel.CommandText = "Delete from Formulario_TH "
                                                 + " where "
                                                 + "CodFormulario=" + Motor.CrearParam(dcDel, "CodFormulario");

            dcSel.CommandText = "Select CodFormulario,"
                                                 + "FormularioTipo,"
                                                 + "Param,"
                                                 + "Estado,"
                                                 + "Formula,"
                                                 + "Formula2 "
                                                 + "from Formulario_TH "
                                                 + " where "
                                                 + "CodFormulario=" + Motor.CrearParam(dcSel, "CodFormulario");    
        }

        /// <summary>
        /// Disposes the connection, the dataset and the four CRUD commands only when called from
        /// Dispose. The fields are nulled in both cases, so any later call on this instance fails,
        /// and base disposal runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsParam.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsParam = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        public void Insertar( string CodFormulario, string FormularioTipo, string Param, string Estado, object Formula, object Formula2)
        {
            // "Param" is the name handed to the permission check and the audit trail. The
            // statement itself writes Formulario_TH.
            string Tabla = "Param";
            string Operacion = "I";
            // ToString is called on all four strings before the permission check, so none of them
            // may be null. Formula and Formula2 are left out of the audit key.
            string Clave = " CodFormulario=" + CodFormulario.ToString()
                + " FormularioTipo=" + FormularioTipo.ToString()
                + " Param=" + Param.ToString()
                + " Estado=" + Estado.ToString();
            // The permission is checked before any value is bound or the insert runs. The audit
            // entry is written only after EjecutarNoQuery returns.
            Motor.Seguridad.Permiso(Tabla, Operacion); 
                
            Motor.ValorParam(dcIns, "CodFormulario", CodFormulario);
            Motor.ValorParam(dcIns, "FormularioTipo", FormularioTipo);
            Motor.ValorParam(dcIns, "Param", Param);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "Formula", Formula);
            Motor.ValorParam(dcIns, "Formula2", Formula2);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("GP", Tabla, Operacion, Clave);
        }
        public void Actualizar(string CodFormulario, string FormularioTipo, string Param, string Estado, object Formula, object Formula2)
        {
            string Tabla = "Param";
            string Operacion = "U";
            // For example, "F1", "DAT", "x" and "A" produce " CodFormulario=F1 FormularioTipo=DAT
            // Param=x Estado=A" as the audit key.
            string Clave = " CodFormulario=" + CodFormulario.ToString()
                + " FormularioTipo=" + FormularioTipo.ToString()
                + " Param=" + Param.ToString()
                + " Estado=" + Estado.ToString();
            Motor.Seguridad.Permiso(Tabla, Operacion); 
                
            Motor.ValorParam(dcUpd, "CodFormulario", CodFormulario);
            Motor.ValorParam(dcUpd, "FormularioTipo", FormularioTipo);
            Motor.ValorParam(dcUpd, "Param", Param);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "Formula", Formula);
            Motor.ValorParam(dcUpd, "Formula2", Formula2);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("GP", Tabla, Operacion, Clave);
        }
        /// <summary>
        /// Returns nothing. The rows land in dsParam and are read through DataSource. Reads are
        /// permission-checked and audited too, with operation "S".
        /// </summary>
        public void Seleccionar(string CodFormulario)
        {
            string Tabla = "Param";
            string Operacion = "S";
            string Clave = " CodFormulario=" + CodFormulario.ToString();
            Motor.Seguridad.Permiso(Tabla, Operacion);

            Motor.ValorParam(dcSel, "CodFormulario", CodFormulario);
            Motor.CargarDatos(dsParam,daDatos,"Formulario_TH");
            Motor.Auditoria.Pista("GP", Tabla, Operacion, Clave);
        }
        public void Borrar(string CodFormulario)
        {
            string Tabla = "Param";
            string Operacion = "D";
            string Clave = " CodFormulario=" + CodFormulario.ToString();
            Motor.Seguridad.Permiso(Tabla, Operacion); 
            
            Motor.ValorParam(dcDel, "CodFormulario", CodFormulario);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("GP", Tabla, Operacion, Clave);
        }
        public string ObetenerParam(string CodFormulario)
        {
            // Embeds the code as a literal through Motor.Sql.Cadena rather than a bound parameter.
            // Unlike the CRUD methods, this one does no permission check and writes no audit
            // entry.
            string strsql = "Select Param From  Formulario_TH  Where CodFormulario =" + Motor.Sql.Cadena(CodFormulario);
            // An empty string is passed as the second argument of LeerEscalar, and ToString turns
            // the scalar into the returned text.
            string parametro = Motor.LeerEscalar(strsql, "").ToString();
            return parametro;
            
        }
        
        public DataTable DataSource
        {
            get
            {
                // Reflects whatever the last Seleccionar loaded into dsParam.
                return dsParam.Tables["Formulario_TH"];
            }
        }

        /// <summary>
        /// Starts from an empty CommandText and appends only " AND ..." conditions, with values
        /// carried as parameters. The command must be placed after a WHERE clause, as
        /// CargarFiltroCommand in FiltroEstandarBD does by prefixing "WHERE 1 = 1". Example: an
        /// empty CodFormularioLike yields just the FORMULARIOTIPO condition bound to "DAT".
        /// </summary>
        public IDbCommand CargarFiltro(string CodFormularioLike)
        {
            IDbCommand dcDatos = Motor.CrearCommand(cnBD);
            {
                dcDatos.CommandText += " AND FORMULARIOTIPO=" + Motor.CrearParam(dcDatos, "FORMULARIOTIPO" ,TIPO_DAT);
                
                if (CodFormularioLike != "")
                    dcDatos.CommandText += " AND " + Motor.Sql.DividirParaLike(CodFormularioLike, "CODFORMULARIO", dcDatos);

                return dcDatos;
            }

        }

        /// <summary>
        /// Gives the same conditions as text literals. A one-argument call resolves to the
        /// IDbCommand overload, because C# prefers the candidate that needs no default value, so
        /// this version is reached only by passing the bool.
        /// </summary>
        public string CargarFiltro(string CodFormularioLike, bool valida=true)
        {
            string stWhere = string.Empty;
            stWhere += " AND FORMULARIOTIPO=" + Motor.Sql.Cadena(TIPO_DAT);
            if (CodFormularioLike != "")
                stWhere += " AND " + Motor.Sql.DividirParaLike(CodFormularioLike, "CODFORMULARIO");
            return stWhere;
        }

        public DataTable ObtenerFormularioTipo(string Condicion)
        {
            // Condicion is appended as-is after "WHERE 1=1", so it must start with " AND", as the
            // string from CargarFiltro does. The command is disposed once CargarDatos has returned
            // the table.
            using (IDbCommand dcDatos = Motor.CrearCommand(cnBD))
            {
                dcDatos.CommandText = "SELECT CODFORMULARIO, FORMULARIOTIPO, PARAM, ESTADO " +
                                      "FROM FORMULARIO_VUHG WHERE 1=1 " + Condicion;
                return Motor.CargarDatos(dcDatos);
            }

        }
    }
    
}
