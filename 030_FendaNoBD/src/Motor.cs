/*
 * Per-session data engine. Built from a Certificado, it creates a TO.Sql bound back to itself. It
 * exposes settable slots for data contexts, their TO counterparts, settings and connection
 * strings, which callers fill in after construction. The extension methods read configuration,
 * aliases and messages through those slots, so each needs its context assigned first. Its own
 * methods build provider-specific query parameters: names get ':' for Oracle, '@' for SQL Server
 * or '?' for OleDb, and parameter objects are created for the provider passed in or the one held
 * by the certificate.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Comun = FendaNo.Comun;
using Contexto = FendaNo.Modelo;
using BDCONTROL = FendaNo.BD.Contexto;
using Oracle.ManagedDataAccess.Client;
using TO = FendaNo.BD.HG.TO;



namespace FendaNo.BD
{
    public class Motor
    {
        /// <summary>
        /// El certificado de acceso a los datos con información de la conexion del usuario registrado
        /// </summary>
        public Certificado     Certificado;
        /// <summary>
        /// Created by the certificate constructor and left null by the parameterless one.
        /// </summary>
        public TO.Sql          Sql;        

        /// <summary>
        /// Maximo de registros para generar un filtro
        /// </summary>
        private const string MaxRegsFiltro = "200";

        /*-----------------------------------------------------------------------------------------------------------------
        //           DATOS DE CONTROL
        -----------------------------------------------------------------------------------------------------------------*/
        private IDbTransaction dt;
        public bool bLimpiarDatos                                           = true;
        private bool bTransaccionActiva                                     = false;
        
        /// <summary>
        /// Leaves Certificado and Sql null. NombreParam(string) and
        /// CrearParamEF(List&lt;object&gt;, object) read Certificado.ProveedorBD, so with this
        /// constructor the field must be assigned before calling them.
        /// </summary>
        public Motor()
        {
        }
        public Motor(Certificado CertificadoSesion)
        {
            // Assigned first because the TO.Sql built on the next line receives it.
            Certificado = CertificadoSesion;
            Sql = new TO.Sql(Certificado);
            // Gives the Sql object a reference back to this engine, so the two point at each
            // other.
            Sql.motor = this;
        }


        #region "Contextos"

        /// <summary>
        /// Context slots are not created here. MotorExtension reads AHContexto for Configuracion2
        /// values and FMContexto for aliases, entities and messages, so these must be set before
        /// those calls.
        /// </summary>
        public BDCONTROL.AHContexto AHContexto { get; set; } //Contextura de FendaNo3

        public BDCONTROL.FMContexto FMContexto { get; set; } //Contextura de FendaNo3

        public BDCONTROL.PEContexto PEContexto { get; set; } //Contexto de PE

        public BDCONTROL.PensionadoContexto PensionadoContexto { get; set; } //Contexto de Pensionado

        public BDCONTROL.CertificacionContexto CertificacionContexto { get; set; } //Contexto de Certificacion

        #endregion "Contextos"
        /// <summary>
        /// BaseBD passes the value found here at its own construction to BDComun; a later
        /// assignment does not change what that BaseBD was given.
        /// </summary>
        public Comun.Settings_M Settings { get; set; }

        #region "Contextos TO"

        public virtual Comun.Settings_M_TO SettingsTO { get; set; } //Contextura de configuración de application Sttings JSON

        public BDCONTROL.TO.BDContextoCertificacion_TO BDContextoCertificacion_TO { get; set; }
        public BDCONTROL.TO.BDContextoHistoriaLaboralConsolidada_TO BDContextoHistoriaLaboralConsolidada_TO { get; set; }
        public BDCONTROL.TO.BDContextoHistoriaSalarialConsolidada_TO BDContextoHistoriaSalarialConsolidada_TO { get; set; }
        public BDCONTROL.TO.BDContextoPrestacionesEconomicas_TO BDContextoPrestacionesEconomicas_TO { get; set; }
        public BDCONTROL.TO.CorreoContexto_TO CorreoContexto_TO { get; set; }
        public BDCONTROL.TO.FMContexto_TO FMContexto_TO { get; set; }
        /// <summary>
        /// Serves the TO versions of the Configuracion2 and alias reads, while
        /// PEPrestacionContexto_TO serves LeerMensaje_TO.
        /// </summary>
        public BDCONTROL.TO.HGContexto_TO HGContexto_TO { get; set; }
        public BDCONTROL.TO.HGEscalamientoContexto_TO HGEscalamientoContexto_TO { get; set; }
        public BDCONTROL.TO.HistoriaLabConsolidadaContexto_TO HistoriaLabConsolidadaContexto_TO { get; set; }
        public BDCONTROL.TO.NominaPensionadoContexto_TO NominaPensionadoContexto_TO { get; set; }
        public BDCONTROL.TO.PELista_TO PELista_TO { get; set; }
        public BDCONTROL.TO.PensionadoContexto_TO PensionadoContexto_TO { get; set; }
        public BDCONTROL.TO.PensionContexto_TO PensionContexto_TO { get; set; }
        public BDCONTROL.TO.PEPrestacionContexto_TO PEPrestacionContexto_TO { get; set; }
        public BDCONTROL.TO.PPContexto_TO PPContexto_TO { get; set; }
        public BDCONTROL.TO.PrestacionExternaContexto_TO PrestacionExternaContexto_TO { get; set; }
        public BDCONTROL.TO.PreOTContexto_TO PreOTContexto_TO { get; set; }
        #endregion "Contextos TO"

        /*-----------------------------------------------------------------------------------------------------------------
        //           VARIABLES COMUNES PARA ACCION DE DATOS
        -----------------------------------------------------------------------------------------------------------------*/
        public string Usuario { get; set; }

        #region "Cadenas de conexion"

        /// <summary>
        /// Plain holders that nothing in this class reads.
        /// </summary>
        public string CadenaConexionFM { get; set; }
        public string CadenaConexionGeneral { get; set; }
        public string CadenaConexionPensionado { get; set; }

        #endregion "Cadenas de conexion"

        #region "Cadenas de conexion infraestructura TO"

        public string CadenaConexionBDContextoCertificacionTO { get; set; }
        public string CadenaConexionBDContextoHistoriaLaboralConsolidadaTO { get; set; }
        public string CadenaConexionBDContextoHistoriaSalarialConsolidadaTO { get; set; }
        public string CadenaConexionBDContextoPrestacionesEconomicasTO { get; set; }
        /// <summary>
        /// Used by the LeerConfiguracion_TO overload that takes no connection string.
        /// </summary>
        public string CadenaConexionCorreoContextoTO { get; set; }
        public string CadenaConexionFMContextoTO { get; set; }
        public string CadenaConexionHGContextoTO { get; set; }
        public string CadenaConexionHGEscalamientoContextoTO { get; set; }
        public string CadenaConexionHistoriaLabConsolidadaContextoTO { get; set; }
        public string CadenaConexionNominaPensionadoContextoTO { get; set; }
        public string CadenaConexionPEListaTO { get; set; }
        public string CadenaConexionPensionadoContextoTO { get; set; }
        public string CadenaConexionPensionContextoTO { get; set; }
        public string CadenaConexionPEPrestacionContextoTO { get; set; }
        public string CadenaConexionPPContextoTO { get; set; }
        public string CadenaConexionPrestacionExternaContextoTO { get; set; }
        public string CadenaConexionPreOTContextoTO { get; set; }
        #endregion "Cadenas de conexion infraestructura TO"

        /// <summary>
        /// Names the parameter with the Oracle ':' prefix whatever the certificate's provider, and
        /// sets SourceColumn to the bare name so a data adapter maps it to that column. For
        /// example, "CODIGO" gives ":CODIGO", which is returned for use in the SQL text.
        /// </summary>
        public string CrearParam(IDbCommand dcDestino, string Nombre)
        {
            IDbDataParameter pmt                                    = dcDestino.CreateParameter();
            pmt.ParameterName                                               = NombreParam(Nombre, TO.EnumProveedorBD_TO.OracleClient);
            pmt.SourceColumn                                                = Nombre;
            dcDestino.Parameters.Add(pmt);
            return (pmt.ParameterName);
        }

        public string CrearParamEF(List<IDbDataParameter> parametros, object valor, TO.EnumProveedorBD_TO proveedorBD)
        {
            IDbDataParameter pmt                                    = null;
            string nombreParam                                      = "";
            switch (proveedorBD)
            {
                case TO.EnumProveedorBD_TO.OracleClient:
                    pmt                                             = new OracleParameter();
                    nombreParam                                     = ":p" + (parametros.Count + 1);
                    ((OracleParameter)pmt).OracleDbType             = OracleDbType.Varchar2;
                    break;
                case TO.EnumProveedorBD_TO.SqlClient:
                    pmt                                             = new SqlParameter();
                    nombreParam                                     = "@p" + (parametros.Count + 1);
                    ((SqlParameter)pmt).SqlDbType                   = SqlDbType.VarChar;
                    break;
                default:
                    throw new System.ApplicationException("El proveedor " + proveedorBD.ToString() + " no está soportado");
            }
            
            // Name and value are set after the switch so they apply to either parameter class.
            pmt.ParameterName                                       = nombreParam;
            pmt.Value                                               = valor;

            parametros.Add(pmt);

            return (nombreParam);
        }

        public string CrearParamEF(List<object> lista, object valor)
        {
            // A null list is rejected with an ApplicationException before any name is built.
            if (lista == null) throw new System.ApplicationException("No se pueden agregar parametros. Lista sin iniciar");

            string NombreParam                                      = this.NombreParam("p" + lista.Count);
            switch (Certificado.ProveedorBD)
            {
                case TO.EnumProveedorBD_TO.OracleClient:
                    lista.Add(new OracleParameter(NombreParam, valor));
                    break;
                case TO.EnumProveedorBD_TO.SqlClient:
                    lista.Add(new SqlParameter(NombreParam, valor));
                    break;
                default:
                    throw new System.ApplicationException("El proveedor " + Certificado.ProveedorBD.ToString() + " no esta soportado");
            }

            return (NombreParam);
        }
        /// <summary>
        /// Oracle and SQL Server prefix the name. OleDb uses positional markers, so every name
        /// becomes "?". Any other provider value returns an empty string.
        /// </summary>
        public string NombreParam(string Nombre, TO.EnumProveedorBD_TO proveedorBD)
        {
            string sPrefijo = "";
            switch (proveedorBD)
            {
                case TO.EnumProveedorBD_TO.OracleClient:
                    sPrefijo = ":" + Nombre;
                    break;
                case TO.EnumProveedorBD_TO.SqlClient:
                    sPrefijo = "@" + Nombre;
                    break;
                case TO.EnumProveedorBD_TO.Oledb:
                    sPrefijo = "?";
                    break;
            }
            return (sPrefijo);
        }
        /// <summary>
        /// Same mapping, with the provider taken from Certificado, so it needs a certificate.
        /// </summary>
        public string NombreParam(string Nombre)
        {
            string sPrefijo                                         = "";
            switch (Certificado.ProveedorBD)
            {
                case TO.EnumProveedorBD_TO.OracleClient:
                    sPrefijo                                        = ":" + Nombre;
                    break;
                case TO.EnumProveedorBD_TO.SqlClient:
                    sPrefijo                                        = "@" + Nombre;
                    break;
                case TO.EnumProveedorBD_TO.Oledb:
                    sPrefijo                                        = "?";
                    break;
                    
            }
            return (sPrefijo);
        }
    }
}
