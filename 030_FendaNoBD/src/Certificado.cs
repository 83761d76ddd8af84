/*
 * Carries one session's database credentials and identity: provider, database kind, connection
 * base, login and password, entity, machine, client IPs and company code. Constructors fill it
 * once. Reconfigurar later swaps only the connection part and keeps entity, machine and IPs.
 * CadenaConexion assembles the final connection string from these fields. Motor keeps the
 * certificate and switches on ProveedorBD to choose parameter prefixes and parameter classes.
 */
using System;
using Comun                                 = FendaNo.Comun;
using TO                                    = FendaNo.BD.HG.TO;

namespace FendaNo.BD
{
    /// <summary>
    /// Marked for binary serialization, so every private field below is written out with the
    /// instance; any field added must itself be serializable or marked non-serialized.
    /// </summary>
    [Serializable]
    public class Certificado
    {
        /// <summary>
        /// Stored in the Comun enum but exposed through ProveedorBD as the TO enum by a numeric
        /// cast.
        /// </summary>
        private Comun.EnumProveedorBD eProveedorBD;
        private EnumTipoBD eTipoBD;
        /// <summary>
        /// No constructor sets it; only the Usuario setter changes it, so it reads as an empty
        /// string until assigned.
        /// </summary>
        private string sUsuario                                     = "";
        private string sEntidad;
        private string sMaquina;
        private string sUsuarioBD                                   = "";
        private string sClaveBD                                     = "";
        private string sConexionBD                                  = "";
        /// <summary>
        /// Decides the form of CadenaConexion: "N" or null means login and password, and anything
        /// else means Windows integrated security.
        /// </summary>
        private string sSeguridadIntegrada;
        private string sUsuarioIP;
        private string sUsuarioIPSalida;
        /// <summary>
        /// Kept only through the DSN property; neither the constructors nor CadenaConexion read or
        /// set it.
        /// </summary>
        private string sDSN                                         = "";
        private decimal dCodEmpresa;

        /// <summary>
        /// With the connection data and the entity, no machine nor IPs (as ValidacionInformacionCertificacionPrc builds one per entity).
        /// </summary>
        public Certificado(string UsuarioBD, string ClaveBD, string ConexionBD, Comun.EnumProveedorBD ProveedorBD, EnumTipoBD TipoBD, string Entidad)
            : this(UsuarioBD, ClaveBD, ConexionBD, ProveedorBD, TipoBD, Entidad, string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Leaves sSeguridadIntegrada null, so CadenaConexion uses login and password. The
        /// six-argument constructor chains here with empty machine and IPs and CodEmpresa 1.
        /// </summary>
        public Certificado(string UsuarioBD, string ClaveBD, string ConexionBD, Comun.EnumProveedorBD ProveedorBD, EnumTipoBD TipoBD, string Entidad, string Maquina, string IPMaquina, string IPSalida, decimal CodEmpresa = 1)
        {
            this.sUsuarioBD                                     = UsuarioBD;
            this.sClaveBD                                       = ClaveBD;
            this.sConexionBD                                    = ConexionBD;
            this.eProveedorBD                                   = ProveedorBD;
            this.eTipoBD                                        = TipoBD;
            this.sEntidad                                       = Entidad;
            this.sMaquina                                       = Maquina;
            this.sUsuarioIP                                     = IPMaquina;
            this.sUsuarioIPSalida                               = IPSalida;
            this.dCodEmpresa                                    = CodEmpresa;
            
        }
        /// <summary>
        /// Same as the previous overload plus SeguridadIntegrada, placed between Maquina and
        /// IPMaquina. A call whose tenth argument is a string lands here; one whose tenth argument
        /// is a decimal lands on the previous overload.
        /// </summary>
        public Certificado(string UsuarioBD, string ClaveBD, string ConexionBD, Comun.EnumProveedorBD ProveedorBD, EnumTipoBD TipoBD, string Entidad, string Maquina, string SeguridadIntegrada, string IPMaquina, string IPSalida, decimal CodEmpresa = 1)
        {
            this.sUsuarioBD                                     = UsuarioBD;
            this.sClaveBD                                       = ClaveBD;
            this.sConexionBD                                    = ConexionBD;
            this.eProveedorBD                                   = ProveedorBD;
            this.eTipoBD                                        = TipoBD;
            this.sEntidad                                       = Entidad;
            this.sMaquina                                       = Maquina;
            this.sSeguridadIntegrada                            = SeguridadIntegrada;
            this.sUsuarioIP                                     = IPMaquina;
            this.sUsuarioIPSalida                               = IPSalida;
            this.dCodEmpresa                                    = CodEmpresa;
            
        }
        /// <summary>
        /// Repoints the certificate to other credentials and another connection while keeping
        /// entity, machine, IPs and Usuario. Forcing sSeguridadIntegrada to "N" means
        /// CadenaConexion afterwards appends User id and password, even if integrated security was
        /// chosen before. CodEmpresa returns to 1 when not given.
        /// </summary>
        public void Reconfigurar(string UsuarioBD, string ClaveBD, string ConexionBD, Comun.EnumProveedorBD ProveedorBD, EnumTipoBD TipoBD, decimal CodEmpresa = 1)
        {
            this.sUsuarioBD                                     = UsuarioBD;
            this.sClaveBD                                       = ClaveBD;
            this.sConexionBD                                    = ConexionBD;
            this.eProveedorBD                                   = ProveedorBD;
            this.eTipoBD                                        = TipoBD;
            this.sSeguridadIntegrada                            = "N";
            this.dCodEmpresa                                    = CodEmpresa;
            
        }

        

        public string CadenaConexion
        {
            get
            {
                // Compares case-sensitively. With base "Data Source=X", user u and password p, "N"
                // or null gives "Data Source=X;User id=u;password=p", while "n", "S" or an empty
                // string give "Data Source=X;Integrated Security=SSPI;".
                if ((this.sSeguridadIntegrada == "N") || (this.sSeguridadIntegrada == null))
                    return sConexionBD + ";User id=" + sUsuarioBD + ";password=" + sClaveBD;
                else
                    return sConexionBD + ";Integrated Security=SSPI;";
            }
        }
        /// <summary>
        /// Settable after construction, unlike Entidad, Maquina and the credentials, which only the
        /// constructors or Reconfigurar change.
        /// </summary>
        public string Usuario
        {
            get
            {
                return (sUsuario);
            }
            set
            {
                sUsuario                                            = value;
            }
        }
        public string UsuarioIP
        {
            get
            {
                return (sUsuarioIP);
            }
            set
            {
                sUsuarioIP                                          = value;
            }
        }
        public string UsuarioIPSalida
        {
            get
            {
                return (sUsuarioIPSalida);
            }
            set
            {
                sUsuarioIPSalida                                    = value;
            }
        }
        /* Obtengo la entidad a la que pertenece el usuario */
        public string Entidad
        {
            get
            {
                return (sEntidad);
            }
        }
        /* Obtengo la maquina a la que pertenece el usuario */
        public string Maquina
        {
            get
            {
                return (sMaquina);
            }
        }
        public string UsuarioBD
        {
            get
            {
                return (sUsuarioBD);
            }
        }
        public string DSN
        {
            get
            {
                return (sDSN);
            }
            set
            {
                sDSN                                                = value;
            }
        }
        public string ClaveBD
        {
            get
            {
                return (sClaveBD);
            }
        }
        /// <summary>
        /// Settable directly as well as through the constructors and Reconfigurar, which default it
        /// to 1.
        /// </summary>
        public decimal CodEmpresa
        {
            get
            {
                return (dCodEmpresa);
            }
            set
            {
                dCodEmpresa                                      = value;
            }
        }
        /// <summary>
        /// Casts by underlying value from Comun.EnumProveedorBD to the TO enum, so both enums must
        /// keep the same number for each provider. Motor switches on this result to pick prefixes
        /// and parameter classes.
        /// </summary>
        public TO.EnumProveedorBD_TO ProveedorBD
        {
            get
            {
                return ((TO.EnumProveedorBD_TO)eProveedorBD);
            }
        }
        public EnumTipoBD TipoBD
        {
            get
            {
                return (eTipoBD);
            }
        }
        public string ConexionBD
        {
            get
            {
                return (sConexionBD);
            }
        }
    }
}
