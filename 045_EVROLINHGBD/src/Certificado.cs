using System;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Representa las credenciales y datos de identificación de un cliente.
    /// </summary>
    [Serializable]
    public class Certificado
    {
        private EnumProveedorBD eProveedorBD;
        private EnumTipoBD eTipoBD;
        private string sEntidad;
        private string sMaquina;
        /// <summary>
        /// The constructor without this argument leaves it null, and CadenaConexion treats null
        /// like "N", which means user and password.
        /// </summary>
        string sSeguridadIntegrada;
        
        /// <summary>
        /// Usuario and DSN are not set by any constructor, so they read as empty until assigned.
        /// </summary>
        private string sUsuario = "";
        private string sUsuarioBD = "";
        private string sClaveBD = "";
        private string sConexionBD = "";
        private string sDSN = "";
        private string sUsuarioIP;
        private string sUsuarioIPSalida;
        private decimal dCodEmpresa;
        private bool _esUsuarioExterno;
        private UsuarioExternoInfo_M _usuarioExterno;

        /// <summary>
        /// Constructor para crear un Certificado sin indicar la seguridad integrada.
        /// </summary>
        public Certificado(string UsuarioBD, string ClaveBD, string ConexionBD, EnumProveedorBD ProveedorBD, EnumTipoBD TipoBD, string Entidad, string Maquina, string IPMaquina,
            string IPSalida, decimal CodEmpresa = 1)
        {
            this.sUsuarioBD = UsuarioBD;
            this.sClaveBD = ClaveBD;
            this.sConexionBD = ConexionBD;
            this.eProveedorBD = ProveedorBD;
            this.eTipoBD = TipoBD;
            this.sEntidad = Entidad;
            this.sMaquina = Maquina;
            this.sUsuarioIP = IPMaquina;
            this.sUsuarioIPSalida = IPSalida;
            this.dCodEmpresa = CodEmpresa;
        }

        /// <summary>
        /// Constructor para crear un Certificado con los datos de conexión y la entidad, sin máquina ni IPs.
        /// </summary>
        public Certificado(string UsuarioBD, string ClaveBD, string ConexionBD, EnumProveedorBD ProveedorBD, EnumTipoBD TipoBD, string Entidad)
            : this(UsuarioBD, ClaveBD, ConexionBD, ProveedorBD, TipoBD, Entidad, string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Constructor para crear un Certificado con todos los datos
        /// </summary>
        public Certificado(string UsuarioBD, string ClaveBD, string ConexionBD, EnumProveedorBD ProveedorBD,
            EnumTipoBD TipoBD, string Entidad, string Maquina, string SeguridadIntegrada, string IPMaquina,
            string IPSalida, decimal CodEmpresa = 1)
        {
            sUsuarioBD = UsuarioBD;
            sClaveBD = ClaveBD;
            sConexionBD = ConexionBD;
            eProveedorBD = ProveedorBD;
            eTipoBD = TipoBD;
            sEntidad = Entidad;
            sMaquina = Maquina;
            sSeguridadIntegrada = SeguridadIntegrada;
            sUsuarioIP = IPMaquina;
            sUsuarioIPSalida = IPSalida;
            dCodEmpresa = CodEmpresa;
        }
        /// <summary>
        /// Reconfigura los datos de la conexion a la Base de Datos
        /// </summary>
        /// <param name="UsuarioBD">Usuario de conexión a la base de datos.</param>
        /// <param name="ClaveBD">Clave de conexión a la base de datos.</param>
        /// <param name="ConexionBD">Cadena de conexión a la base de datos.</param>
        /// <param name="ProveedorBD">Proveedor de la Base de Datos.</param>
        /// <param name="TipoBD">Tipo de Base de Datos.</param>
        /// <param name="CodEmpresa">Código de la Empresa.</param>
        public void Reconfigurar(string UsuarioBD, string ClaveBD, string ConexionBD, EnumProveedorBD ProveedorBD,
            EnumTipoBD TipoBD, decimal CodEmpresa = 1)
        {
            this.sUsuarioBD = UsuarioBD;
            this.sClaveBD = ClaveBD;
            this.sConexionBD = ConexionBD;
            this.eProveedorBD = ProveedorBD;
            this.eTipoBD = TipoBD;
            // This forces the credential form of CadenaConexion, even for an instance built with
            // integrated security. Entidad, Maquina, the IP addresses, Usuario and DSN are kept as
            // they were.
            sSeguridadIntegrada = "N";
            this.dCodEmpresa = CodEmpresa;
        }

        /// <summary>
        /// Retorna la Cadena de Conexión
        /// </summary>
        public string CadenaConexion
        {
            get
            {
                // Integrated security is chosen only when the flag is neither null nor exactly
                // "N", so any other value, "n" included, gives SSPI. With ConexionBD "Data
                // Source=X", user "u" and password "p", the credential form is "Data Source=X;User
                // id=u;password=p". In the SSPI form the user and password are left out.
                if ((sSeguridadIntegrada == "N") || (sSeguridadIntegrada == null))
                   return sConexionBD + ";User id=" + sUsuarioBD + ";password=" + sClaveBD;
                else
                   return sConexionBD + ";Integrated Security=SSPI;";
            }

        }

        /// <summary>
        /// Retorna o asigna el usuario del cliente
        /// </summary>
        public string Usuario
        {
            get { return this.sUsuario; }
            set { this.sUsuario = value; }
        }

        /// <summary>
        /// Retorna o asigna la Dirección IP del cliente
        /// </summary>
        public string UsuarioIP
        {
            get { return this.sUsuarioIP; }
            set { this.sUsuarioIP = value; }
        }

        /// <summary>
        /// Retorna o asigna la Dirección IP de salida
        /// </summary>
        public string UsuarioIPSalida
        {
            get { return this.sUsuarioIPSalida; }
            set { this.sUsuarioIPSalida = value; }
        }


        /// <summary>
        /// Retorna la entidad
        /// </summary>
        public string Entidad { get { return this.sEntidad; } }

        /// <summary>
        /// Retorna la máquina del Cliente
        /// </summary>
        public string Maquina { get { return sMaquina; } }

        /// <summary>
        /// This has no setter. It changes only through Reconfigurar, as do ClaveBD, ConexionBD,
        /// ProveedorBD and TipoBD.
        /// </summary>
        public string UsuarioBD { get { return this.sUsuarioBD; } }

        public string DSN
        {
            get { return this.sDSN; }
            set { this.sDSN = value; }
        }

        public string ClaveBD { get { return this.sClaveBD; } }

        /// <summary>
        /// Retorna o asigna el Codigo de la Empresa
        /// </summary>
        public decimal CodEmpresa
        {
            get { return this.dCodEmpresa; }
            set { this.dCodEmpresa = value; }
        }

        public EnumProveedorBD ProveedorBD { get { return this.eProveedorBD; } }

        public EnumTipoBD TipoBD
        {
            get { return this.eTipoBD; }
        }
        public string ConexionBD
        {
            get { return this.sConexionBD; }
        }

        /// <summary>
        /// Retorna o establece si el certificado es un usuario externo
        /// </summary>
        public bool EsUsuarioExterno
        {
            // This flag is independent of UsuarioExterno. Setting one does not set or clear the
            // other.
            get => _esUsuarioExterno;
            set => _esUsuarioExterno = value;
        }

        /// <summary>
        /// Retorna o establece el usuario externo asociado al certificado
        /// </summary>
        public UsuarioExternoInfo_M UsuarioExterno
        {
            get => _usuarioExterno;
            set => _usuarioExterno = value;
        }
    }
}
