/*
 * Checks and changes the password of an employee (Empleado_TPP) or an external user
 * (USUARIOEXTERNO_TH), reporting results as strings. The validators return an empty string when a
 * check passes and a Spanish message otherwise. The two assign methods return a fixed success
 * text, or the exception message if the database layer throws. The database methods all assign the
 * shared cnBD field in their own using statement, so it only refers to a live connection during a
 * call and is disposed when the call returns.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL.BD
{
    public class CambioClaveBD : BaseBD
    {
        #region defincion de atributos privados

        // atributo que define la conexion de base de datos, es global a la clase
        IDbConnection cnBD;

        #endregion
        #region constructores

        public CambioClaveBD(Motor MotorBD)
            : base(MotorBD)
        {
        }

        #endregion
        #region metodos publicos

        // metodo para validar si existe el empleado segun sus credenciales y la clave que adjunta es la correcta
        public string ValidaClaveActual(string CodEmpleado, string ClaveActual)
        {
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        string sql;

                        // CrearParam registers the value on cmd, and its return value is spliced
                        // into the query text, so the employee code is not written into the SQL
                        // directly.
                        sql = "Select Clave, Cambiar from Empleado_TPP Where CodEmpleado = " + Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado);

                        cmd.CommandText = sql;
                        cmd.Connection = cnBD;

                        using (IDataReader rs = cmd.ExecuteReader())
                        {
                            // Only the first row is read. A missing row means the employee code
                            // does not exist, which is reported separately from a wrong password.
                            if (rs.Read())
                            {
                                // Exact, case-sensitive string comparison. A NULL Clave column
                                // makes GetString throw, and the catch below turns that into the
                                // returned message.
                                if (rs.GetString(0) != ClaveActual)
                                    return "la clave actual no es correcta";
                            }
                            else
                                return "codigo del empleado invalido";

                            // An empty string is the success signal for callers.
                            return "";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Connection and SQL errors come back through the same string channel as
                // validation messages.
                return e.Message;
            }
        }

        // metodo para validar si existe el usuario externo segun sus credenciales y la clave que adjunta es la correcta
        public string ValidaClaveActualExt(decimal CodTipoDocumento, string NumeroDocumento, string ClaveActual)
        {
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        string sql;

                        // Only NumeroDocumento goes through a parameter. The document type code is
                        // formatted into the text as a number.
                        sql = string.Format("Select Clave from USUARIOEXTERNO_TH Where CODTIPODOCUMENTO = {0} AND NumeroDocumento = {1}", CodTipoDocumento, Motor.CrearParam(cmd, "NumeroDocumento", NumeroDocumento));

                        cmd.CommandText = sql;
                        cmd.Connection = cnBD;

                        using (IDataReader rs = cmd.ExecuteReader())
                        {
                            if (rs.Read())
                            {
                                if (rs.GetString(0) != ClaveActual)
                                    return "la clave actual no es correcta";
                            }
                            else
                                return "usuario externo invalido";
                            return "";
                        }
                    }

                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        // metodo que evalua la nueva clave en cuanto a sus caracteristicas de longitud, caracteres especiales etc
        public string ValidaClaveNueva(string ClaveNueva, string ClaveConfirmada)
        {
            if (ClaveNueva.Trim() != "" && ClaveConfirmada.Trim() != "")
            {
                // ignoreCase is false, so "Abc" and "abc" do not match and return the mismatch
                // message.
                if (string.Compare(ClaveNueva, ClaveConfirmada, false) == 0)
                {
                    using (UtilHGPrc UTIL = new UtilHGPrc(Motor))
                    {
                        // PatronValidar reports failure by throwing. The catch strips the text up
                        // to and including the first ")." marker. For example, "(X1). muy corta"
                        // becomes " muy corta". If the marker is absent, IndexOf gives -1 and only
                        // the first character is dropped.
                        try
                        {
                            // patron de clave para de empleados
                            UTIL.PatronValidar("PPEMPLECLAVE1", ClaveNueva);
                            UTIL.PatronValidar("PPEMPLECLAVE1", ClaveConfirmada);
                        }

                        catch (Exception e)
                        {
                            // se retorna la excepcion del motor pero sin los codigos nemotecnicos que lleva adelante
                            return e.Message.Substring(e.Message.IndexOf(").") + 2);
                        }
                    }
                    
                    // Both texts passed the "PPEMPLECLAVE1" pattern, and the UtilHGPrc instance
                    // has already been disposed.
                    return "";
                }
                else
                    return "la clave nueva y su confirmacion deben coincidir";
            }
            else
                return "todos los campos deben ser diligenciados";
        }

        // metodo para actualizar al empleado con su nueva clave
        public string AsignarNuevaClave(string CodEmpleado, string ClaveNueva)
        {
            try
            {
                // Unlike the validators, this method does not call Open before handing the command
                // to EjecutarNoQuery.
                using (cnBD = Motor.CrearConnection())
                {
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        string sql;

                        sql = "Update Empleado_TPP Set Clave = " + Motor.CrearParam(cmd, "ClaveNueva", ClaveNueva) + " Where CodEmpleado = " + Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado);

                        cmd.CommandText = sql;
                        cmd.Connection = cnBD;

                        // The affected-row count is not read, so an unknown CodEmpleado still
                        // returns the success text.
                        Motor.EjecutarNoQuery(cmd);
                    }
                }

                return "la clave ha sido cambiada con exito";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        // metodo para actualizar al usuario externo con su nueva clave
        public string AsignarNuevaClaveExt(decimal CodTipoDocumento, string NumeroDocumento, string ClaveNueva)
        {
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        string sql;

                        // Here the values are not parameters. Both strings pass through
                        // Motor.Sql.Cadena, and the type code is formatted in as a number.
                        sql = string.Format(@"Update USUARIOEXTERNO_TH 
                                  Set Clave = {0}
                                  Where NUMERODOCUMENTO = {1}
                                  AND CODTIPODOCUMENTO = {2}", Motor.Sql.Cadena(ClaveNueva), Motor.Sql.Cadena(NumeroDocumento), CodTipoDocumento);

                        cmd.CommandText = sql;
                        cmd.Connection = cnBD;

                        Motor.EjecutarNoQuery(cmd);
                    }
                }

                return "la clave ha sido cambiada con exito";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        #endregion
    }
}
