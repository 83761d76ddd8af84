/*
 * Resolves a client database connection in two stages and checks a user against it.
 * ValidarDatosConexion calls ObtenerDatosConexionBDCliente, which connects with the HumanoConfig
 * settings and has ObtenerInformacionConexion read the active conexion_th row for a code.
 * ValidarDatosConexion then calls ValidarDatosConexionUsuario, which opens that row's connection
 * and checks the user's password. ValidarConexion separately probes a connection whose values are
 * passed in. Each Conexion created is assigned to the static HumanoDbContext.Conexion, so the
 * shared slot ends up holding the last one built, even if a later step with it failed.
 */
using Microsoft.Extensions.Configuration;
using EvbeLio.PP.Datos;
using System;
using System.Data;

namespace EvbeLio.PP.Negocio
{
    /**
     * 2023-04-19-0855 obtienen valores en programa de conexion, a la base de datos del programa 
     */
    public class ConexionDB
    {
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Entity and company codes are fixed at "1" and passed to every Conexion built here; they
        /// are also copied into a successful ConexionModel.
        /// </summary>
        private string sEntidad = "1", codEmpresa = "1";

        public ConexionDB(IConfiguration iConfiguracion)
        {
            _configuration = iConfiguracion;
        }

        /**
         * 2023-04-19-1019 metodo para valdiar los datos que se encuentran en la conexion local  
         * 2024-02-16-0948 Se agregan las ips local y remota.
         */
        public bool ValidarDatosConexion(string codigoConexion, string usuario, string clave, string hostLocal, string ipRemote, string ipLocal, ref string sError)
        {
            // A new ConexionDB on the same configuration behaves like this one, because the only
            // other state is the two constant codes.
            ConexionModel infoConexion = (new ConexionDB(this._configuration)).ObtenerDatosConexionBDCliente(codigoConexion, usuario, clave, hostLocal, ipRemote, ipLocal);
            if (!infoConexion.esCorrecto)
            {
                // The stage that failed is reported through the ref error text, and the method
                // returns false.
                sError = "ERROR-No se pudo conectar con base de datos principal ";
                return false;
            }

            /*valida que se pudo conectar con la empresa ya que el objeto llenado correctamente*/
            if (!ValidarDatosConexionUsuario(usuario, clave, infoConexion, hostLocal, ipRemote, ipLocal))
            {
                sError = "ERROR-Error conexion a base de datos cliente";
                return false;
            }

            // On success HumanoDbContext.Conexion holds the client connection built during the
            // user check.
            return true;
        }

        /**
         * 2023-04-19-1017 metodo que obtienen los datos de la conexion local, para poder conectar a el cliente
         * 2024-02-16-0948 Se agregan las ips local y remota.
        */
        public ConexionModel ObtenerDatosConexionBDCliente(string codigoConexion, string usuario, string clave, string hostLocal, string ipRemote, string ipLocal)
        {
            // The result starts with esCorrecto false, so every early return below reports
            // failure.
            ConexionModel respuesta = new ConexionModel() { esCorrecto = false };
            ConexionModel infoConexion;
            string cadenaConexion = _configuration["HumanoConfig:CadenaConexion"];
            // The configured ClaveBD is passed through ToolkitSt.Desencriptar before use, so the
            // setting holds the value in the form that method expects.
            string claveBD = ToolkitSt.Desencriptar(_configuration["HumanoConfig:ClaveBD"]);
            string proveedor = _configuration["HumanoConfig:ProveedorBD"];
            string tipo = _configuration["HumanoConfig:TipoBD"];
            string usuarioSistema = usuario;
            string usuarioBD = _configuration["HumanoConfig:UsuarioBD"];
            string seguridadIntegrada = _configuration["HumanoConfig:SeguridadIntegrada"];

            // For type "3" the connection string is first rewritten through the TnsNames section
            // (see ObtenerDataSource).
            if (tipo.Equals("3"))
                cadenaConexion = ObtenerDataSource(cadenaConexion);

            try
            {
                // A non-numeric ProveedorBD or TipoBD makes Convert.ToInt32 throw, which lands in
                // the catch below.
                Conexion miConexionHumano = new Conexion(usuarioBD, claveBD, cadenaConexion, Convert.ToInt32(proveedor), Convert.ToInt32(tipo), sEntidad, hostLocal, seguridadIntegrada, ipRemote, ipLocal, codEmpresa);
                miConexionHumano.Certificado.Usuario = usuarioSistema;
                // The main connection becomes the shared connection before the lookup, replacing
                // whatever was there.
                HumanoDbContext.Conexion = miConexionHumano;
                infoConexion = ObtenerInformacionConexion(miConexionHumano, codigoConexion);
                // When the lookup fails, the main connection's own string, user and value from
                // Desencriptar are returned with esCorrecto still false.
                if (!infoConexion.esCorrecto)
                {
                    respuesta.CadenaConexion = cadenaConexion;
                    respuesta.Usuario = usuarioBD;
                    respuesta.Clave = claveBD;

                    return respuesta;
                }
            }
            catch (Exception ex)
            {
                // A construction failure returns the bare result with no connection values set.
                return respuesta;
            }

            // On success the client connection's values come from the conexion_th row, and Entidad
            // and Empresa come from the fixed codes.
            respuesta.esCorrecto = true;
            respuesta.CadenaConexion = infoConexion.CadenaConexion;
            respuesta.Clave = infoConexion.Clave;
            respuesta.Proveedor = infoConexion.Proveedor;
            respuesta.Tipo = infoConexion.Tipo;
            respuesta.Usuario = infoConexion.Usuario;
            respuesta.Entidad = sEntidad;
            respuesta.Empresa = codEmpresa;
            return respuesta;
        }

        /**
         * 2023-04-19-1017 metodo que que valida que se puedan conectar a una base de datos, y asigana los datos de conexion que se le envien
         * 2024-02-16-0948 Se agregan las ips local y remota.
         */
        public bool ValidarDatosConexionUsuario(string usuario, string clave, ConexionModel conexionPrincipal, string hostLocal, string ipRemote, string ipLocal)
        {
            string cadenaConexion = conexionPrincipal.CadenaConexion;
            // The Clave read from conexion_th is passed through Desencriptar, like the configured
            // ClaveBD.
            string claveBD = ToolkitSt.Desencriptar(conexionPrincipal.Clave);
            string proveedor = conexionPrincipal.Proveedor;
            string tipo = conexionPrincipal.Tipo;
            /*2023-04-19-0900 se asigan toamr el usuario del usuario web*/
            string usuarioSistema = usuario;
            string usuarioBD = conexionPrincipal.Usuario;
            string seguridadIntegrada = _configuration["HumanoConfig:SeguridadIntegrada"];
            try
            {
                Conexion conexionBD = new Conexion(usuarioBD, claveBD, cadenaConexion, Convert.ToInt32(proveedor), Convert.ToInt32(tipo), sEntidad, hostLocal, seguridadIntegrada, ipRemote, ipLocal, codEmpresa);
                conexionBD.Certificado.Usuario = usuarioSistema;
                HumanoDbContext.Conexion = conexionBD;
                // ValidaClave signals success with an empty message; any other text fails the
                // check.
                string msg_error = conexionBD.Motor.Seguridad.ValidaClave(ref usuario, clave);
                if (!msg_error.Equals(""))
                    return false;
            }
            catch (Exception ex)
            {
                // Any exception, such as a non-numeric provider or type in the row, also fails the
                // check.
                return false;
            }

            return true;
        }

        /**
         * 2023-04-19-1117 metodo conectarse a la base de datos y obtener el regsitro activo con el codigo de conexion seleccionado
         */
        public ConexionModel ObtenerInformacionConexion(Conexion conexion, string codigoConexion)
        {
            // A new model has esCorrecto false until all five columns are read.
            ConexionModel retorno = new ConexionModel();
            try
            {
                using (PPContext context = new PPContext(conexion.Motor))
                {
                    System.Data.IDbConnection cnnn = conexion.Motor.CrearConnection();
                    IDbCommand sCommand;
                    using (sCommand = conexion.Motor.CrearCommand(cnnn))
                    {
                        // Quotes in the code are doubled and null becomes an empty string, so
                        // "A'B" yields codconexion = 'A''B'.
                        sCommand.CommandText = "select cadenaconexion,usuariobd, claveBD, proveedorBD, tipoBD from conexion_th  where activa = 'S' and codconexion = '" + (codigoConexion ?? string.Empty).Replace("'", "''") + "' ";
                    }

                    System.Data.DataTable nRs = conexion.Motor.CargarDatos(sCommand);
                    // Only the first matching row is used; with no rows Rows[0] throws, and the
                    // catch reports esCorrecto false.
                    retorno.CadenaConexion = nRs.Rows[0].ItemArray[0].ToString();
                    retorno.Usuario = nRs.Rows[0].ItemArray[1].ToString();
                    retorno.Clave = nRs.Rows[0].ItemArray[2].ToString();
                    retorno.Proveedor = nRs.Rows[0].ItemArray[3].ToString();
                    retorno.Tipo = nRs.Rows[0].ItemArray[4].ToString();
                    retorno.esCorrecto = true;
                }
            }
            catch (Exception c)
            {
                retorno.esCorrecto = false;
                return retorno;
            }
            return retorno;
        }

        /**
         * 2023-04-19-1416 Metodo para poder validar que se conecta a la basde de datos
         * 2024-02-16-0948 Se agregan las ips local y remota.
         */
        public bool ValidarConexion(string sConexion, string sClave, string sProveedor, string sTipoBase, string sUsu, string hostLocal, string ipRemote, string ipLocal, ref string sError)
        {
            string sConex = sConexion;
            string sCl = sClave;
            string sProv = sProveedor;
            string sTipo = sTipoBase;
            /**
             * 2023-04-18-1025 Se obtiene el usuario que inicio sesion en humano
             */
            string usuarioSistema = sUsu;
            // The given user is used both as the database login and as the user on the
            // certificate.
            string sUser = sUsu;
            string seguridadIntegrada = _configuration["HumanoConfig:SeguridadIntegrada"];

            try
            {
                Conexion conexionBD = new Conexion(sUser, sCl, sConex, Convert.ToInt32(sProv), Convert.ToInt32(sTipo), sEntidad, hostLocal, seguridadIntegrada, ipRemote, ipLocal, codEmpresa);
                conexionBD.Certificado.Usuario = usuarioSistema;
                HumanoDbContext.Conexion = conexionBD;
                try
                {
                    using (PPContext context = new PPContext(conexionBD.Motor))
                    {
                        System.Data.IDbConnection cnnn = conexionBD.Motor.CrearConnection();
                        IDbCommand sCommand;
                        using (sCommand = conexionBD.Motor.CrearCommand(cnnn))
                        {
                            // The query only probes that conexion_th can be read; a readable table
                            // with no rows still gives true.
                            sCommand.CommandText = "select distinct 1 from conexion_th ";
                        }

                        System.Data.DataTable nRs = conexionBD.Motor.CargarDatos(sCommand);
                    }
                }
                catch (Exception ex)
                {
                    // A failure of the query itself returns the database's exception message.
                    sError = ex.Message;
                    return false;
                }

            }
            catch (Exception ex)
            {
                // A failure while building the connection, such as a non-numeric provider or type,
                // gets a fixed message instead.
                sError = "Error conexion";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the first TnsNames key found inside the string with that key's value, trying
        /// keys in the order GetChildren returns them. For example, with a key "PROD" mapped to a
        /// longer descriptor, "Data Source=PROD" becomes "Data Source=" plus that descriptor. Every
        /// occurrence of the key is replaced. With no matching key, or on any exception, the string
        /// is returned unchanged.
        /// </summary>
        private string ObtenerDataSource(string cadena)
        {
            try
            {
                var confsql = _configuration.GetSection("TnsNames");
                IConfiguration ConfigSql = confsql;
                foreach (IConfigurationSection seccionSql in ConfigSql.GetChildren())
                {
                    if (cadena.Contains(seccionSql.Key))
                        return cadena.Replace(seccionSql.Key, seccionSql.Value);
                }

                return cadena;
            }
            catch (Exception ex)
            {
                return cadena;
            }
        }

        /**
         * 2023-04-24-0858 Modelo para almacenar la información de una conexión
         */
        public class ConexionModel
        {

            public string CadenaConexion { get; set; }
            public string Usuario { get; set; }
            public string Clave { get; set; }
            public string Proveedor { get; set; }
            public string Tipo { get; set; }
            /// <summary>
            /// esCorrecto is the success flag checked by the callers; the other fields may be
            /// partly filled even when it is false.
            /// </summary>
            public bool esCorrecto { get; set; }
            /// <summary>
            /// Entidad and Empresa are set only on the success path of
            /// ObtenerDatosConexionBDCliente.
            /// </summary>
            public string Entidad { get; set; }
            public string Empresa { get; set; }
        }
    }
}
