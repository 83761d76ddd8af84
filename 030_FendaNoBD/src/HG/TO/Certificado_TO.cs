/*
 * Holds the database connection settings for one user session: credentials, base connection
 * string, provider and database type, entity, machine, client IPs and company code. It also builds
 * the final connection string from them. The constructors fill the fields at once, and
 * Reconfigurar_TO later swaps the database credentials and target while keeping the session
 * identity (entity, machine, IPs, Usuario, DSN). CadenaConexion is recomputed from the current
 * fields on every read, so a reconfiguration shows up in the next string it returns.
 */
namespace FendaNo.BD.HG.TO
{
    using System;
    using FendaNo.Comun;

    /// <summary>
    /// Contiene caracteristicas de conexión pertinente a la sesión actual de usuarios
    /// </summary>
    [Serializable]
    public class Certificado_TO
    {
        private EnumProveedorBD_TO eProveedorBD;
        private EnumTipoBD_TO eTipoBD;
        private string sEntidad;
        private string sMaquina;
        /// <summary>
        /// Switch read by CadenaConexion. Null or "N" puts the user and password in the string; any
        /// other value, even an empty string, selects Windows integrated security instead.
        /// </summary>
        private string sSeguridadIntegrada;
        private string sUsuarioIP;
        private string sUsuarioIPSalida;
        private decimal dCodEmpresa;
        /// <summary>
        /// Unlike the fields above, these start as empty strings. No constructor sets Usuario or
        /// DSN, so they stay empty until a caller uses their setters.
        /// </summary>
        private string sUsuario = "";
        private string sUsuarioBD = "";
        private string sClaveBD = "";
        private string sConexionBD = "";
        private string sDSN = "";

        /// <summary>
        /// Con los datos de conexión y la entidad, sin máquina ni IPs (como lo crea PrestacionPrc para el esquema de pensionados).
        /// </summary>
        public Certificado_TO(string UsuarioBD, string ClaveBD, string ConexionBD, EnumProveedorBD_TO ProveedorBD, EnumTipoBD_TO TipoBD, string Entidad)
            : this(UsuarioBD, ClaveBD, ConexionBD, ProveedorBD, TipoBD, Entidad, string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Leaves sSeguridadIntegrada null, so CadenaConexion always appends user and password for
        /// instances built here. That includes the six-argument constructor, which chains here with
        /// empty machine and IP values. CodEmpresa defaults to 1.
        /// </summary>
        public Certificado_TO(string UsuarioBD, string ClaveBD, string ConexionBD, EnumProveedorBD_TO ProveedorBD, EnumTipoBD_TO TipoBD, string Entidad, string Maquina, string IPMaquina, string IPSalida, decimal CodEmpresa = 1)
        {
            sUsuarioBD = UsuarioBD;
            sClaveBD = ClaveBD;
            sConexionBD = ConexionBD;
            eProveedorBD = ProveedorBD;
            eTipoBD = TipoBD;
            sEntidad = Entidad;
            sMaquina = Maquina;
            sUsuarioIP = IPMaquina;
            sUsuarioIPSalida = IPSalida;
            dCodEmpresa = CodEmpresa;
        }

        /// <summary>
        /// Same as the previous constructor but also takes SeguridadIntegrada. Passing "N" or null
        /// keeps credential login; a value such as "S" makes CadenaConexion emit Integrated
        /// Security=SSPI.
        /// </summary>
        public Certificado_TO(string UsuarioBD, string ClaveBD, string ConexionBD, EnumProveedorBD_TO ProveedorBD, EnumTipoBD_TO TipoBD, string Entidad, string Maquina, string SeguridadIntegrada, string IPMaquina, string IPSalida, decimal CodEmpresa = 1)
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
        /// Repoints the session at another database by replacing the credentials, base string,
        /// provider and type, and forcing integrated security off. Omitting CodEmpresa resets it to
        /// 1 rather than keeping the current value.
        /// </summary>
        public void Reconfigurar_TO(string UsuarioBD, string ClaveBD, string ConexionBD, EnumProveedorBD_TO ProveedorBD, EnumTipoBD_TO TipoBD, decimal CodEmpresa = 1)
        {
            sUsuarioBD = UsuarioBD;
            sClaveBD = ClaveBD;
            sConexionBD = ConexionBD;
            eProveedorBD = ProveedorBD;
            eTipoBD = TipoBD;
            sSeguridadIntegrada = "N";
            dCodEmpresa = CodEmpresa;
        }

        public string CadenaConexion
        {
            get
            {
                // Example: sConexionBD "Data Source=ORCL", user "app" and key "x" give "Data
                // Source=ORCL;User id=app;password=x". The values are concatenated as they are.
                if ((this.sSeguridadIntegrada == "N") || (this.sSeguridadIntegrada is null))
                {
                    return (sConexionBD + ";User id=" + sUsuarioBD + ";password=" + sClaveBD);
                }
                else
                {
                    // The stored user and key are ignored in this branch; the login comes from the
                    // Windows account of the running process.
                    return (sConexionBD + ";Integrated Security=SSPI;");
                }
            }
        }

        public string Usuario
        {
            set
            {
                sUsuario = value;
            }
            get
            {
                return sUsuario;
            }
        }

        public string UsuarioIP
        {
            set
            {
                sUsuarioIP = value;
            }
            get
            {
                return sUsuarioIP;
            }
        }

        public string UsuarioIPSalida
        {
            set
            {
                sUsuarioIPSalida = value;
            }
            get
            {
                return sUsuarioIPSalida;
            }
        }

        public string Entidad
        {
            get
            {
                return sEntidad;
            }
        }

        public string Maquina
        {
            get
            {
                return sMaquina;
            }
        }

        public string UsuarioBD
        {
            get
            {
                return sUsuarioBD;
            }
        }

        public string DSN
        {
            set
            {
                sDSN = value;
            }
            get
            {
                return sDSN;
            }
        }

        public string ClaveBD
        {
            get
            {
                return sClaveBD;
            }
        }

        /// <summary>
        /// One of the few settable values, so the company code can change after construction
        /// without calling Reconfigurar_TO.
        /// </summary>
        public decimal CodEmpresa
        {
            set
            {
                dCodEmpresa = value;
            }
            get
            {
                return dCodEmpresa;
            }
        }

        public EnumProveedorBD_TO ProveedorBD
        {
            get
            {
                return eProveedorBD;
            }
        }

        public EnumTipoBD_TO TipoBD
        {
            get
            {
                return eTipoBD;
            }
        }

        public string ConexionBD
        {
            get
            {
                return sConexionBD;
            }
        }
    }
}
