/*
 * Checks identity and permissions for the user in Motor.Certificado against the security tables,
 * through the shared Motor. It looks up users and employee accounts, checks stored passwords, and
 * decides access to objects, employees and bindings. Permiso, PermisoEmpleado and PermisoSql call
 * EsSuperUsuario before any permission query. EsSuperUsuario grants access on a fixed user name, a
 * configuration flag or a role. Otherwise a count query joins the role, action and object tables
 * or the access-level tables. Configuration flags come from Configuracion_TAH through
 * LeerConfiguracionSeguridad, keyed by the public constants. ValidaUsuario, ValidaClave,
 * ExisteUsuario, ValidaEmpleado and Conexion return an empty string on success and a message
 * otherwise, while the Permiso methods throw ApplicationException when access is denied.
 */
using log4net.Config;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace EVROLIN.HG.BD
{
    public class SeguridadBD : BaseBD
    {
        /// <summary>
        /// The same text is returned for an unknown user and for a wrong password, so a caller
        /// cannot tell the two cases apart from the message.
        /// </summary>
        private const string MENSAJE_ERROR_AUTH = "Usuario o Clave incorrectos";
        /// <summary>
        /// Codigo values in Configuracion_TAH, read through LeerConfiguracionSeguridad. Key 3
        /// switches employee-group checks on, key 4 switches interface access control on, and key
        /// 12 makes the password comparison case-sensitive.
        /// </summary>
        public const int C_ACCESO_GRUPO = 3;
        public const int C_ACCESO_INTERFAZ = 4;
        public const int C_VALIDAR_MAYUSCULAS_MINUSCULAS = 12;

        public SeguridadBD(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Pads the input with spaces to at least 10 characters. It builds a key from the decimal
        /// codes of the password's characters. For example, "AB" gives "6566". Each input character
        /// is XORed with the character code of the next key digit, cycling through the key, and
        /// emitted as two uppercase hex digits. For example, 'A' (65) with key digit '6' (54) gives
        /// 65^54 = 119, written "77".
        /// </summary>
        public static string Encriptar(string Entrada, string Password)
        {
            string str;
            string s = "";
            string Clave = "";
            int i;
            int iPasw = 0;

            // The padding means short inputs always produce at least 20 hex characters.
            // Desencriptar removes the padding again with TrimEnd.
            if (Entrada.Length < 10)
                Entrada = Entrada + new string(' ', 10 - Entrada.Length);

            for (i = 0; i < Password.Length; i++)
                Clave = Clave + Convert.ToInt16(Password[i]).ToString();

            for (i = 0; i < Entrada.Length; i++)
            {
                long k = Clave[iPasw];
                iPasw++;
                if (iPasw >= Clave.Length)
                    iPasw = 0;

                long a = Entrada[i];
                long n = k ^ a;
                str = String.Format("{0:x2}", n).ToUpper();
                if (str.Length < 2)
                    str = "0" + str;
                s = s + str;
            }
            return s;
        }

        /// <summary>
        /// Reverses Encriptar. It rebuilds the same digit key from Password, reads the input two
        /// hex digits at a time, and XORs each byte with the matching key digit's code. With an
        /// empty Password the key is empty, so Clave[0] throws.
        /// </summary>
        public static string Desencriptar(string Entrada, string Password)
        {
            string str;
            string s = "";
            string Clave = "";
            int i;
            int iPasw = 0;

            for (i = 0; i < Password.Length; i++)
            {
                int aP = Password[i];
                Clave = Clave + aP.ToString();
            }

            // The loop steps by 2 because each original character was written as two hex digits.
            // An odd-length input makes the last Substring throw.
            for (i = 0; i < Entrada.Length; i = i + 2)
            {
                long k = Clave[iPasw];
                iPasw++;
                if (iPasw >= Clave.Length)
                    iPasw = 0;
                str = Entrada.Substring(i, 2);
                int a = Convert.ToInt16(str, 16);
                long n = k ^ a;
                s = s + ((char)n).ToString();
            }
            // TrimEnd drops the space padding added by Encriptar, and also any trailing spaces
            // that were part of the original text.
            return s.TrimEnd();
        }

        /// <summary>
        /// Counts RolUsuario_TH rows that pair the certificate's user with the role. Any nonzero
        /// count means membership. The match uses bound parameters and the stored case, with no
        /// upper-casing.
        /// </summary>
        public bool PerteneceARol(string Rol)
        {
            bool result = false;

            IDbConnection cnn;
            IDbCommand cmd;
            using (cnn = this.Motor.CrearConnection())
            {
                using (cmd = this.Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "Select count(*) " +
                                              "from RolUsuario_TH " +
                                              "where Usuario=" + this.Motor.CrearParam(cmd, "Usuario", this.Motor.Certificado.Usuario) +
                                              " and Rol=" + this.Motor.CrearParam(cmd, "Rol", Rol);
                    if (this.Motor.LeerEscalar(cmd).ToString() != "0")
                        result = true;
                }

            }
            return result;
        }

        /// <summary>
        /// The checks run in order and stop at the first that grants. First a case-insensitive
        /// match on the user name "HUMANO". Then configuration key 4 set to "N"; if the key is
        /// missing, the default "S" keeps control active. Last, membership in role AdminHumano. The
        /// later checks run a database query only when the earlier ones fail.
        /// </summary>
        public bool EsSuperUsuario()
        {
            if (string.Compare(this.Motor.Certificado.Usuario, "HUMANO", true) == 0)
                return true;
            else if (this.LeerConfiguracionSeguridad(SeguridadBD.C_ACCESO_INTERFAZ, "S") == "N")
                return true;
            else if (this.PerteneceARol("AdminHumano"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns normally when the user is a superuser or holds the permission letter on the
        /// object, and throws ApplicationException otherwise. Object and permission are upper-cased
        /// and trimmed before matching.
        /// </summary>
        public void Permiso(string Objeto, string Permiso)
        {
            bool result = false;

            result = this.EsSuperUsuario();
            if (!result)
            {
                Objeto = Objeto.ToUpper().Trim();
                Permiso = Permiso.ToUpper().Trim();

                // The action link is a prefix match: AccionObjeto_TH.CodAccion LIKE
                // RolAccion_TH.CodAccion + '%'. A role granted action "01" therefore covers every
                // action whose code starts with "01", such as "0101". User and object are compared
                // upper-cased.
                string consulta = @"Select count(*) 
									from  RolAccion_TH RA,
											AccionObjeto_TH AO,
											RolUsuario_TH     RU
									Where RA.Rol  = RU.Rol
									and AO.CodAccion like RA.CodAccion " + Motor.Sql.Concat() + "'%' and " + Motor.Sql.Upper("Usuario") + "=" + Motor.Sql.Cadena(this.Motor.Certificado.Usuario.ToUpper()) +
                                  " and " + Motor.Sql.Upper("Objeto") + "=" + Motor.Sql.Cadena(Objeto.ToUpper()) + " and    Permiso = " + Motor.Sql.Cadena(Permiso);
                result = this.Motor.LeerEscalar(consulta, (0)).ToString() != "0";
            }
            if (!result)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Objeto=" + Objeto + " Permiso=" + DescPermiso(Permiso));
        }

        /// <summary>
        /// Access is open to everyone while configuration key 3 is "N", which is also its default
        /// when missing. Otherwise a superuser passes. Anyone else needs an access level that
        /// covers the employee's access group, or the method throws.
        /// </summary>
        public void PermisoEmpleado(decimal CodEmpleado)
        {
			bool result = false;

			if (this.LeerConfiguracionSeguridad(SeguridadBD.C_ACCESO_GRUPO, "N") == "N")
                result = true;
            if (!result)
                result = this.EsSuperUsuario();

			if (!result)
            {
                IDbConnection cnn = null; IDbCommand cmd;
                using (cnn = this.Motor.CrearConnection())
                {
                    using (cmd = this.Motor.CrearCommand(cnn))
                    {

                        // The user's level in AccesoUsuario_TH matches any AccesoNivel_TH level
                        // whose code starts with it, through LIKE with '%'. The employee passes
                        // when its CodAccesoGrupo is the group of one of those levels.
                        cmd.CommandText = " Select count(*) " +
                                                   "from  Empleado_TPP E, AccesoNivel_TH AN, AccesoUsuario_TH AU " +
                                                   "Where AN.CodAccesoNivel like AU.CodAccesoNivel" + Motor.Sql.Concat() + Motor.Sql.Cadena("%") +
                                                   " and   AN.CodAccesoGrupo = E.CodAccesoGrupo " +
                                                   " and " + this.Motor.Sql.Upper("Usuario") + "=" + Motor.Sql.Cadena(this.Motor.Certificado.Usuario.ToUpper()) +
                                                   " and E.CodEmpleado = " + this.Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado);
                        // The scalar defaults to 0 when nothing is read, and is parsed as decimal
                        // so that any numeric type from the provider compares the same.
                        result = decimal.Parse(this.Motor.LeerEscalar(cmd, (0)).ToString()) != 0;

                    }
                }
            }
            if (!result)
                throw new System.ApplicationException(string.Format("No tiene permiso para empleado {0}", CodEmpleado));
		}

        /// <summary>
        /// Resolves the binding to its employee, then applies the same check as PermisoEmpleado.
        /// </summary>
        public void PermisoVinculacion(decimal NumVinculacion)
        {
            object CodEmpleado;

            using(IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = this.Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = " Select CodEmpleado from  Vinculacion_TPP  Where NumVinculacion=" + this.Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion);
                    CodEmpleado = this.Motor.LeerEscalar(cmd, DBNull.Value);
                }
            }

            // DBNull is both the value passed as the default to LeerEscalar and what a NULL column
            // yields. Both cases give the "no employee" error before the permission check.
            if (CodEmpleado == DBNull.Value)
                throw new System.ApplicationException(string.Format("No existe empleado para vinculacion {0}", NumVinculacion));

            // This unboxing cast requires the scalar to be a boxed decimal. Another numeric type
            // would throw InvalidCastException.
            this.PermisoEmpleado((decimal)CodEmpleado);
        }

        /// <summary>
        /// Returns SQL text rather than a result: a subquery of the objects on which the user holds
        /// the permission. OpColCondicion is appended directly after the column name Objeto, so the
        /// caller supplies the operator and operand. A superuser gets an empty string, which the
        /// caller must treat as no restriction. Unlike Permiso, action codes here must match
        /// exactly.
        /// </summary>
        public string PermisoSql(string OpColCondicion, string Permiso)
        {
            string result = "";

            if (this.EsSuperUsuario())
                return "";

            Permiso = Permiso.ToUpper().Trim();

            result = @"Select AO.Objeto 
							from  RolAccion_TH RA,
									AccionObjeto_TH AO,
									RolUsuario_TH     RU Where RA.Rol  = RU.Rol and AO.CodAccion = RA.CodAccion  and " + this.Motor.Sql.Upper("Usuario") + "=" + this.Motor.Sql.Cadena(this.Motor.Certificado.Usuario.ToUpper()) +
                      " and Objeto" + OpColCondicion +
                      " and    Permiso = " + this.Motor.Sql.Cadena(Permiso);
            return result;
		}

		private static string DescPermiso(string Permiso)
		{
			// Maps the permission letters S, U, I, D and E to Spanish verbs. Any other letter
			// gives "ND".
			return Permiso == "S" ? "Consultar" : Permiso == "U" ? "Modificar" : Permiso == "I" ? "Insertar" : Permiso == "D" ? "Eliminar" : Permiso == "E" ? "Ejecutar" : "ND";
		}

		/// <summary>
		/// Reads Valor for the numeric Codigo and returns ValorDefecto as LeerEscalar's default.
		/// Any failure is rethrown as ApplicationException carrying the key and the original
		/// message text.
		/// </summary>
		public string LeerConfiguracionSeguridad(int Clave, string ValorDefecto)
		{
			try
			{
				return this.Motor.LeerEscalar("Valor", "Configuracion_TAH", "Codigo=" + Clave.ToString(), ValorDefecto).ToString();
			}
			catch (System.Exception exc)
			{
				throw new System.ApplicationException("Error en leerConfiguracionSeguridad (var=" + Clave.ToString() + ") " + exc.Message);
			}
		}

		/// <summary>
		/// Looks the user up by upper-cased name. Returns "" for an active user, "Usuario inactivo"
		/// when Inactivo is "S", and the authentication message when no row exists. It reports
		/// through Cambiar whether a password change is required.
		/// </summary>
		public string ValidaUsuario(ref string Usuario, string Clave, ref bool Cambiar)
		{
			string result = ""; ;
            System.Data.IDbCommand dcSel = null;

            IDbConnection cnn = null; IDataReader reader;
            using (cnn = this.Motor.CrearConnection())
            {
                try
                {
                    cnn.Open();
                    using (dcSel = this.Motor.CrearCommand())
                    {
                        result = "";
                        dcSel.CommandText = "Select Clave,Inactivo,Cambiar,Usuario from Usuario_TH Where " + this.Motor.Sql.Upper("Usuario") + "=" + this.Motor.CrearParam(dcSel, "Usuario", Usuario.ToUpper());
                        dcSel.Connection = cnn;
                        using (reader = dcSel.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                //-Estado Inactivo
                                if (reader.GetString(1) == "S")
                                    result = "Usuario inactivo";

                                //-Debe cambiar clave?
                                Cambiar = reader.GetString(2) == "S";

                                // Usuario is replaced with the stored spelling, so the caller
                                // continues with the database casing. This happens even for an
                                // inactive user.
                                Usuario = reader.GetString(3);
                            }
                            else
                                result = MENSAJE_ERROR_AUTH;
                        }
                    }
                }
                finally
                {
                    if (dcSel != null)
                        dcSel.Dispose();
                }
            }
            return result;

		}

        /// <summary>
        /// Decrypts the stored Clave with Desencriptar and compares it with the given password. The
        /// result is "" on a match and the authentication message on a mismatch or an unknown user.
        /// </summary>
        public string ValidaClave(ref string Usuario, string Clave)
        {
            string result;
            System.Data.IDbCommand dcSel = null;

            IDbConnection cnn = null; IDataReader reader;
            using (cnn = this.Motor.CrearConnection())
            {
                try
                {
                    cnn.Open();
                    using (dcSel = this.Motor.CrearCommand())
                    {
                        result = "";
                        dcSel.CommandText = "Select Clave from Usuario_TH Where " + this.Motor.Sql.Upper("Usuario") + "=" + this.Motor.CrearParam(dcSel, "Usuario", Usuario.ToUpper());
                        dcSel.Connection = cnn;
                        using (reader = dcSel.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Configuration key 12, with default "N", selects the comparison.
                                // With "N" both sides are upper-cased, so "abc" matches "ABC".
                                // With any other value the comparison is exact.
                                if(LeerConfiguracionSeguridad(C_VALIDAR_MAYUSCULAS_MINUSCULAS, "N") == "N")
                                {
                                    //-Verificar Clave
                                    if (SeguridadBD.Desencriptar(reader.GetString(0), "CLAVE_CIFRADO_PLACEHOLDER").ToUpper() != Clave.ToUpper())
                                        result = MENSAJE_ERROR_AUTH;
                                }
                                else
                                {
                                    //-Verificar Clave
                                    if (SeguridadBD.Desencriptar(reader.GetString(0), "CLAVE_CIFRADO_PLACEHOLDER") != Clave)
                                        result = MENSAJE_ERROR_AUTH;
                                }
                                
                            }
                            else
                                result = MENSAJE_ERROR_AUTH;
                        }
                    }
                }
                finally
                {
                    if (dcSel != null)
                        dcSel.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Same lookup and outcomes as ValidaUsuario, without the password-change flag. The name
        /// goes into the SQL as a literal through Sql.Cadena rather than as a parameter.
        /// </summary>
        public string ExisteUsuario(ref string Usuario)
        {
            string result;
            string strSql;
            IDbConnection cnn = null; IDbCommand dcSel;
            System.Data.IDataReader reader;

            using (cnn = this.Motor.CrearConnection())
            {
                using (dcSel = this.Motor.CrearCommand())
                {
                    result = "";
                    strSql = "Select Inactivo,Usuario from Usuario_TH Where " + this.Motor.Sql.Upper("Usuario") + "=" + this.Motor.Sql.Cadena(Usuario.ToUpper());
                    dcSel.CommandText = strSql;
                    dcSel.Connection = cnn;
                    cnn.Open();
                    try
                    {
                        using (reader = dcSel.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                //-Estado Inactivo
                                if (reader.GetString(0) == "S")
                                    result = "Usuario inactivo";

                                Usuario = reader.GetString(1);
                            }
                            else
                                result = MENSAJE_ERROR_AUTH;
                        }
                    }
                    finally
                    {
                        cnn.Close();
                    }
                }
            }
            return result;

        }

        private static string GenerarCertificado(string Usuario)
        {
			return "";
		}

        /// <summary>
        /// Validates against Cuenta_TEL by CodEmpleado, comparing the stored Clave as-is with the
        /// given one. When ActivoLDAP is true the password comparison is skipped. The active state
        /// is checked only after the password passes, so a wrong password reports the
        /// authentication message even for an inactive account.
        /// </summary>
        public string ValidaEmpleado(decimal CodEmpleado, string Clave, bool Cambiar, bool ActivoLDAP)
        {
            string result;
            string strSql;
            IDbConnection cnn = null; IDbCommand dcSel;
            System.Data.IDataReader reader;
            using (cnn = this.Motor.CrearConnection())
            {
                cnn.Open();
                using (dcSel = this.Motor.CrearCommand())
                {
                    result = "";
                    strSql = "Select Clave,Activo,Cambiar from Cuenta_TEL Where CodEmpleado=" + CodEmpleado.ToString();
                    dcSel.CommandText = strSql;
                    dcSel.Connection = cnn;
                    using (reader = dcSel.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            //-Verificar Clave
                            if (reader.GetString(0) != Clave && !ActivoLDAP)
                                result = MENSAJE_ERROR_AUTH;
                            else
                            {
                                if (reader.GetString(1) == "N")
                                    result = "cuenta inactiva";
                            }
                            //-Debe cambiar clave?
                            Cambiar = reader.GetString(2) == "S";
                        }
                        else
                            result = MENSAJE_ERROR_AUTH;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the employee code linked to the LDAP user id. Convert.ToDecimal turns a null
        /// scalar into 0.
        /// </summary>
        public decimal EmpleadoLDAP(string IdUsuarioLDAP)
        {
            decimal result;
            string strSql;

            IDbConnection cnn = null; IDbCommand dcSel;
            using (cnn = this.Motor.CrearConnection())
            {
                using (dcSel = this.Motor.CrearCommand())
                {
                    result = 0;
                    strSql = "Select CodEmpleado from Empleado_TPP Where UsuarioLdap=" + this.Motor.CrearParam(dcSel, "UsuarioLdap", IdUsuarioLDAP);
                    dcSel.CommandText = strSql;
                    dcSel.Connection = cnn;
                    result = Convert.ToDecimal(this.Motor.LeerEscalar(dcSel));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the Usuario_TH user linked to the LDAP id, or "" when the scalar is null.
        /// </summary>
        public string UsuarioLDAP(string IdUsuarioLDAP)
        {
            object result;
            string strSql;
            string value;
            IDbConnection cnn = null; IDbCommand dcSel;
            using (cnn = this.Motor.CrearConnection())
            {
                using (dcSel = this.Motor.CrearCommand())
                {
                    strSql = "Select Usuario from Usuario_TH Where UsuarioLdap=" + this.Motor.CrearParam(dcSel, "UsuarioLdap", IdUsuarioLDAP);
                    dcSel.CommandText = strSql;
                    dcSel.Connection = cnn;
                    result = this.Motor.LeerEscalar(dcSel);
                    if (result != null)
                        value = result.ToString();
                    else
                        value = "";
                }
            }
            return value;
        }

        /// <summary>
        /// Loads an active (Activa='S') row of Conexion_TH and writes its fields into the ref
        /// arguments. Returns "" on success or a message naming the code. When no row is found, the
        /// ref arguments keep their incoming values.
        /// </summary>
        public string Conexion(string CodConexion, ref string CadenaConexion, ref string UsuarioBD, ref string ClaveBD, ref int TipoBD, ref int ProveedorBD)
        {
            string result = "";
            System.Data.IDbCommand dcSel;

            IDbConnection cnn = null; IDataReader reader;
            using (cnn = this.Motor.CrearConnection())
            {
                cnn.Open();
                using (dcSel = this.Motor.CrearCommand(cnn))
                {
                    dcSel.CommandText = "Select CadenaConexion,UsuarioBD,ClaveBD,TipoBD,ProveedorBD" +
                                                          " from Conexion_TH" +
                                                          " where CodConexion =" + this.Motor.CrearParam(dcSel, "CodConexion") +
                                                          " and Activa='S'";
                    // The parameter is created without a value while the SQL text is built, and
                    // only gets its value here.
                    this.Motor.ValorParam(dcSel, "CodConexion", CodConexion);

                    using (reader = this.Motor.EjecutarReader(dcSel))
                    {
                        if (reader.Read())
                        {
                            result = "";
                            CadenaConexion = (string)reader["CadenaConexion"];
                            UsuarioBD = (string)reader["UsuarioBD"];
                            ClaveBD = (string)reader["ClaveBD"];
                            TipoBD = int.Parse(reader["TipoBD"].ToString());
                            ProveedorBD = int.Parse(reader["ProveedorBD"].ToString());
                        }
                        else
                            result = "No se encuentra informacion de " + CodConexion;

                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Returns true when Usuario_TH has the user, compared upper-cased. The query yields the
        /// text 'true', and the default "false" covers no row, so Convert.ToBoolean parses one of
        /// the two strings.
        /// </summary>
        public bool ExisteUsuarioHumano(string Usuario)
        {
            bool result;
            System.Data.IDbCommand dcSel;

            IDbConnection cnn = null;
            using (cnn = this.Motor.CrearConnection())
            {
                using (dcSel = this.Motor.CrearCommand(cnn))
                {
                    dcSel.CommandText = "SELECT 'true' from Usuario_TH  Where " + Motor.Sql.Upper("Usuario") + "=" + this.Motor.CrearParam(dcSel, "Usuario", Usuario.ToUpper());
                    result = Convert.ToBoolean(this.Motor.LeerEscalar(dcSel, "false"));
                }

            }
            return result;
        }

        /// <summary>
        /// Returns true only when the user row exists and Inactivo is 'S'. Otherwise the default
        /// "false" applies.
        /// </summary>
        public bool ValidaUsuarioLdap(string Usuario)
        {
            bool result;
            System.Data.IDbCommand dcSel;

            IDbConnection cnn = null;
            IDbConnection cn = null;

            using (cnn = this.Motor.CrearConnection())
            {
                using (cn = this.Motor.CrearConnection())
                {
                    using (dcSel = this.Motor.CrearCommand(cn))
                    {
                        dcSel.CommandText = "SELECT 'true' from Usuario_TH  Where " + Motor.Sql.Upper("Usuario") + "=" + this.Motor.CrearParam(dcSel, "Usuario", Usuario.ToUpper()) + " And Inactivo = 'S'";
                        result = Convert.ToBoolean(this.Motor.LeerEscalar(dcSel, "false"));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Instance overload, unrelated to the static two-argument Encriptar: a SHA-256 digest of
        /// the UTF-8 bytes, which cannot be reversed by Desencriptar.
        /// </summary>
        public string Encriptar(string Clave)
        {
            SHA256 sha256 = System.Security.Cryptography.SHA256.Create();
            Byte[] bytes = Encoding.UTF8.GetBytes(Clave);
            byte[] hash = sha256.ComputeHash(bytes);
            return GetStringFromHash(hash);
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits, so a 32-byte SHA-256 digest becomes 64
        /// characters.
        /// </summary>
        private static string GetStringFromHash(byte[] hash)
        {
            var result = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                result.Append(hash[i].ToString("X2"));
            }
            return result.ToString();
        }

	}
}
