/*
 * Runs audit-related queries through a Motor engine and returns the rows as a DataTable. Each
 * query method stores the engine in a field and builds a command for a new connection. It loads a
 * fresh DataSet with Motor.CargarDatos and returns its first table. Any exception is written to
 * the console and turns the result into null. Connection, command, adapter and result are held in
 * instance fields rewritten by every call, so one instance cannot run two queries at once without
 * them overwriting each other.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD 
{
    public class ConsultaAuditoria
    {
        IDbConnection ConexionBd;
        IDbCommand ComandoSql;
        IDbDataAdapter AdapterSql;
        string ConsultaSql;
        string accionaud;
        string usuarios;
        Motor Motor;
        /// <summary>
        /// Both objects are replaced inside the query methods, so these initial instances are only
        /// returned if no query has run.
        /// </summary>
        DataSet DtsDatos = new DataSet("ConsultaAuditor");
        DataTable DatatablaSql = new DataTable("tabla");

        public ConsultaAuditoria()
        {
        }

        /// <summary>
        /// Returns code and name columns sorted by the name (column 2). The text can be executed by
        /// consulta_accionauditoria, which runs whatever query string it is given.
        /// </summary>
        public string get_sqlaccionaud()
        {
            return "select codaccionauditoria, accionauditoria from accionauditoria_th order by 2";
        }

        public string get_sqlusuarios()
        {
            // Selects usuario twice so the result has two columns, sorted by the second.
            return "select usuario, usuario from usuario_th order by 2";
        }

        /// <summary>
        /// Runs the caller's SQL text unchanged and returns the first loaded table.
        /// </summary>
        public DataTable consulta_accionauditoria(Motor M1, string consulta)
        {
            try
            {
                Motor = M1;
                DtsDatos = new DataSet("ConsultaAuditor");
                ConsultaSql = consulta;
                ConexionBd = Motor.CrearConnection();
                ComandoSql = Motor.CrearCommand(ConexionBd);
                ComandoSql.CommandText = ConsultaSql;
                AdapterSql = Motor.CrearDataAdapter(ComandoSql);
                Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaAuditoria");
                DatatablaSql = DtsDatos.Tables[0];

            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
                DatatablaSql = null;  
            }


            // These lines run after the try and catch whether or not loading succeeded, then clear
            // Motor.
            ConexionBd.Dispose();
            ComandoSql.Dispose();
            ConexionBd = null;
            ComandoSql = null;
            Motor = null;
            return DatatablaSql;
        }

        /// <summary>
        /// Reads from a schema-qualified module table. Only the command sits in a using block here.
        /// </summary>
        public DataTable consulta_modulos(Motor M1)
        {
            try
            {
                DatatablaSql = new DataTable();

                Motor = M1;
                ConsultaSql = "select CODMODULO, MODULO from Pruebas_Aceptacion.modulo_th order by 2";
                DtsDatos = new DataSet("ConsultaAuditor");
                ConexionBd = Motor.CrearConnection();
                using (ComandoSql = Motor.CrearCommand(ConexionBd))
                {
                    ComandoSql.CommandText = ConsultaSql;
                    AdapterSql = Motor.CrearDataAdapter(ComandoSql);
                    Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaAuditoria");
                }
                DatatablaSql = DtsDatos.Tables[0];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                DatatablaSql = null;
            }

            return DatatablaSql;
        }


        /// <summary>
        /// The where argument is appended verbatim after the join conditions, so it must begin with
        /// a connector such as " and ...". The (+) markers are Oracle outer joins that keep audit
        /// rows with no matching module or action.
        /// </summary>
        public DataTable consulta_auditoria(Motor M1, string where)
        {
            try
            {
                DatatablaSql = new DataTable();
                Motor = M1;
                // The permission check runs before any query, and an exception from it ends in the
                // catch with a null result.
                Motor.Seguridad.Permiso("Auditoria", "S");
                DtsDatos = new DataSet("ConsultaAuditor");
                ConsultaSql = "select aud.fecha, aud.OBJETO, modu.MODULO, aud.CODEMPLEADO as EMPLEADO, aud.detalle, aud.maquina,aud.USUARIOAPLICACION AS USUARIO, aud.ACCION AS ACCION from auditoria_th aud, accionauditoria_th acc, modulo_th modu where modu.CODMODULO(+) = aud.OBJETO and  acc.CODACCIONAUDITORIA(+)= aud.CODACCIONAUDITORIA " + where.ToString();
                using (ConexionBd = Motor.CrearConnection())
                {
                    using (ComandoSql = Motor.CrearCommand(ConexionBd))
                    {
                        ComandoSql.CommandText = ConsultaSql;
                        AdapterSql = Motor.CrearDataAdapter(ComandoSql);


                        Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaAuditoria", 1000);
                    }
                }

                DatatablaSql = DtsDatos.Tables[0];
                // Records the returned rows, serialized to JSON, through Motor.Auditoria.Pista.
                Motor.Auditoria.Pista("HG", "ConsultaAuditoria", "S", Motor.Auditoria.SerializarJson(DatatablaSql));
                DatatablaSql.Dispose();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                DatatablaSql = null;
            }
            return DatatablaSql;
        }



        /// <summary>
        /// Unlike get_sqlusuarios, this selects a single unsorted usuario column.
        /// </summary>
        public DataTable consulta_usuarios(Motor M1)
        {
            try
            {
                DatatablaSql = new DataTable();
                Motor = M1;
                ConsultaSql = "select usuario from usuario_th";
                DtsDatos = new DataSet("ConsultaAuditor");
                using (ConexionBd = Motor.CrearConnection()) 
                {
                    using (ComandoSql = Motor.CrearCommand(ConexionBd))
                    {
                        ComandoSql.CommandText = ConsultaSql;
                        AdapterSql = Motor.CrearDataAdapter(ComandoSql);
                        Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaAuditoria");
                    }
                }
                DatatablaSql = DtsDatos.Tables[0];

            }

            catch (Exception ex)
            {

                Console.WriteLine(ex.ToString());
                DatatablaSql = null;

            }
            return DatatablaSql;
        }


    }
}
