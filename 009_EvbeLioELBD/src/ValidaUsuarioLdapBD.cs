/*
 * Resolves employee codes, addresses and stored keys from Empleado_TPP, and checks active external
 * users in USUARIOEXTERNO_TH. Each method creates its own connection and command through the
 * shared Motor, runs one scalar query and returns the value as a string. Lookups by LDAP user or
 * identification bind the input as a parameter. The other queries build literals with
 * Motor.Sql.Cadena. A method never needs another to run before it.
 */
using System;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;


namespace EvbeLio.EL.BD
{
    public class ValidaUsuarioLdapBD : BaseBD
    {
        /// <summary>
        /// Each query method assigns a fresh connection to this field, so it holds whichever
        /// connection the latest call on this instance created.
        /// </summary>
        private IDbConnection cnBD;

        public ValidaUsuarioLdapBD(Motor MotorBD) : base(MotorBD)
        {

        }

        public String EmpleadoLDAP(String IdUsuarioLDAP)
        {
            using (cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand cmCon = Motor.CrearCommand())
                {
                    string strSql;
                    // A null LDAP user is replaced by an empty string before binding, so the query
                    // runs instead of binding null.
                    strSql = "Select CodEmpleado from Empleado_TPP Where UsuarioLdap=" + Motor.CrearParam(cmCon, "UsuarioLdap", IdUsuarioLDAP ?? "");
                    cmCon.CommandText = strSql;
                    cmCon.Connection = cnBD;
                    Object rdoMaestro = cmCon.ExecuteScalar();
                    // ExecuteScalar gives null when no row matches, which becomes an empty string
                    // here. A NULL CodEmpleado comes back as DBNull, whose ToString is also empty.
                    if (rdoMaestro != null)
                        return rdoMaestro.ToString();
                    else
                        return "";
                }
            }
         
        }

        public String IdentificarEmpleado(String Identificacion, String Metodo)
        {
            
            string strWhere;
            // "D" and "P" both search NUMDOCUMENTO, and "A" searches CODALTERNO. For example,
            // ("12345", "P") returns the CodEmpleado whose NUMDOCUMENTO is 12345. A null or
            // unknown method reaches default and throws ApplicationException.
            switch (Metodo)
            {
                case "D":
                case "P":   strWhere =" WHERE NUMDOCUMENTO = "; break;
                case "A":   strWhere=" WHERE CODALTERNO = "; break;
                // With method "C" the identification is already the employee code, so it is
                // returned unchanged without touching the database.
                case "C":   return Identificacion;
                default:
                    throw new ApplicationException("Metodo de Identificación No valido: " + Metodo);

            }

            using (cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand cmCon = Motor.CrearCommand())
                {
                    string strSql;
                    strSql = "Select CodEmpleado from Empleado_TPP " + strWhere + Motor.CrearParam(cmCon, "Identificacion", Identificacion ?? "");
                    cmCon.CommandText = strSql;
                    cmCon.Connection = cnBD;
                    Object rdoMaestro = cmCon.ExecuteScalar();
                    if (rdoMaestro != null)
                        return rdoMaestro.ToString();
                    else
                        return "";
                }
            }
        }
        public String ValidarUsuarioExterno(decimal CodTipoDocumento, string NumeroDocumento)
        {

            // The document type is written into the SQL as a number and the document number
            // through Motor.Sql.Cadena. Only rows marked ACTIVO = 'S' count, so an inactive user
            // yields an empty string.
            string strWhere = string.Format(" WHERE CODTIPODOCUMENTO = {0} AND NUMERODOCUMENTO = {1} AND ACTIVO = 'S'", CodTipoDocumento, Motor.Sql.Cadena(NumeroDocumento));

            using (cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand cmCon = Motor.CrearCommand())
                {
                    string strSql = "SELECT NUMERODOCUMENTO FROM USUARIOEXTERNO_TH" + strWhere;
                    cmCon.CommandText = strSql;
                    cmCon.Connection = cnBD;
                    Object rdoMaestro = cmCon.ExecuteScalar();
                    if (rdoMaestro != null)
                        return rdoMaestro.ToString();
                    else
                        return "";
                }
            }
        }

        public String ValidarEmail(String Email, decimal CodEmpleado)
        {
            String strEmpleado;

            cnBD = Motor.CrearConnection();
            using (IDbCommand imdComando = Motor.CrearCommand(cnBD))
            {
                imdComando.CommandText = " Select Clave From Empleado_TPP " +
                                         " Where " + Motor.Sql.Upper("Email") + " = " + Motor.Sql.Cadena(Email.ToString().ToUpper()) +
                                         " And CodEmpleado = " + Motor.Sql.Cadena(CodEmpleado.ToString());

                strEmpleado = Motor.LeerEscalar(imdComando, "").ToString();
                return strEmpleado;
            }
        }

         public String ValidarEmails(decimal CodEmpleado)
        {
            String strEmpleado;

            cnBD = Motor.CrearConnection();
            using (IDbCommand imdComando = Motor.CrearCommand(cnBD))
            {
                // Unlike ObtenerEmailEmpleado, this takes the employee code as a decimal and turns
                // it into text before quoting it.
                imdComando.CommandText = " Select email From Empleado_TPP " +                                         
                                         " Where CodEmpleado = " + Motor.Sql.Cadena(CodEmpleado.ToString());

                strEmpleado = Motor.LeerEscalar(imdComando, "").ToString();
                return strEmpleado;
            }
        }

        public String ObtenerEmailEmpleado(String CodEmpleado)
        {
            String strEmpleado;

            using (cnBD = Motor.CrearConnection())
            {
                using (IDbCommand imdComando = Motor.CrearCommand(cnBD))
                {
                    // The code comes in as a string but still goes through Motor.Sql.Cadena, just
                    // as the decimal versions do.
                    imdComando.CommandText = " Select Email From Empleado_TPP " +
                                             " Where CodEmpleado = " + Motor.Sql.Cadena(CodEmpleado.ToString());

                    strEmpleado = Motor.LeerEscalar(imdComando, "").ToString();
                    return strEmpleado;
                }
            }
        }
    }

}
