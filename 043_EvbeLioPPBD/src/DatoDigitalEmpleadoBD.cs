/*
 * Reads and writes employee binary files in the DATODIGITALEMPLEADO_TPP table, where each row is
 * keyed by employee code, digital-data code and folio. Insert and delete first run permission
 * checks through Motor.Seguridad and then build SQL with named parameters through Motor helpers.
 * Afterwards they write an audit trail: the row is read back with Seleccionar, serialised to JSON
 * and passed to Motor.Auditoria.Pista. The download methods stream the binary column to disk in
 * 128 KiB chunks over a connection opened for that call, while the other queries build their
 * commands on the connection kept in cnBD. NuevoFolio and NuevoCodArchivo derive the next key as
 * the current maximum plus one.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class DatoDigitalEmpleadoBD : BaseBD
    {
        /// <summary>
        /// Connection created once in the constructor and shared by every command except the two
        /// downloads, which open their own.
        /// </summary>
        private IDbConnection cnBD;
        public DataSet dsFiltro, dsFormato, dsArchivo;
        /// <summary>
        /// Serves both as the permission key given to Motor.Seguridad.Permiso and as the parameter
        /// name for the binary column in the insert.
        /// </summary>
        public const string DATODIGITAL = "DATODIGITAL";

        public DatoDigitalEmpleadoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsArchivo = new DataSet("Archivo");
            cnBD = Motor.CrearConnection();
        }

        #region Metodos Publicos
        /// <summary>
        /// Copies the ArchivoDato column of the Archivo_TH row with this CodArchivo into a file.
        /// The file name is fixed, and the result is Path plus that name joined by plain
        /// concatenation, so Path must end with a directory separator.
        /// </summary>
        public string DescargarArchivoEmpleado(long CodArchivo, string Path)
        {
            Motor.Seguridad.Permiso(DATODIGITAL, "S");

            long startIndex = 0;
            long retval;
            byte[] Buffer = new byte[1024 * 128];
            string nombreArchivo = "prueba.jpg";
            // The file is created, truncating any existing one, before the query runs. If no row
            // matches, an empty file is left at that path.
            System.IO.FileStream FLS = new FileStream(Path + nombreArchivo, FileMode.Create);
            using (IDbConnection cnConsultaBD = Motor.CrearConnection())
            {

                cnConsultaBD.Open();
                //Crear los parámetros del comando
                using (IDbCommand cmdConsulta = Motor.CrearCommand(cnConsultaBD))
                {
                    cmdConsulta.CommandText = "Select ArchivoDato from Archivo_TH where CodArchivo=" + Motor.CrearParam(cmdConsulta, "CodArchivo");
                    Motor.ValorParam(cmdConsulta, "CodArchivo", CodArchivo);

                    // SequentialAccess lets the reader hand over the blob in pieces, but offsets
                    // must only move forward. That is why startIndex grows after every GetBytes
                    // call.
                    using (IDataReader rdrConsulta = Motor.CrearDataReader(cmdConsulta, CommandBehavior.SequentialAccess))
                    {
                        if (rdrConsulta.Read())
                        {
                            // GetBytes returns how many bytes it copied and 0 at the end of the
                            // data. For example, a 300,000-byte blob is read as 131,072, then
                            // 131,072, then 37,856 bytes, after which 0 ends the loop.
                            while ((retval = rdrConsulta.GetBytes(0, startIndex, Buffer, 0, 1024 * 128)) != 0)
                            {
                                FLS.Write(Buffer, 0, (int)retval);
                                FLS.Flush();
                                startIndex += retval;
                            }
                            FLS.Flush();
                            FLS.Close();
                        }
                    }
                }
                // Returned whether or not a row was found.
                return Path + nombreArchivo;

            }
        }

        /// <summary>
        /// Returns only the key and metadata columns, not the binary data. Insert, delete and the
        /// second download call it to capture the row for the audit trail.
        /// </summary>
        public DataTable Seleccionar(decimal CodEmpleado, decimal CodDatoDigital, decimal  Folio)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = "SELECT CODEMPLEADO, CODDATODIGITAL, FOLIO, KBYTES, FORMATO FROM DATODIGITALEMPLEADO_TPP WHERE CODEMPLEADO = " + Motor.CrearParam(comando, "CODEMPLEADO") + " AND CODDATODIGITAL = " + Motor.CrearParam(comando, "CODDATODIGITAL") +
                    " AND FOLIO = " + Motor.CrearParam(comando, "FOLIO");
                Motor.ValorParam(comando, "CODEMPLEADO", CodEmpleado);
                Motor.ValorParam(comando, "CODDATODIGITAL", CodDatoDigital);
                Motor.ValorParam(comando, "FOLIO", Folio);
                DataTable dt = Motor.CargarDatos(comando);
              
                return dt;
            }
        }

        /// <summary>
        /// Archivo is bound as the binary parameter. Both permission checks, on the action and on
        /// this employee, run before any SQL is built.
        /// </summary>
        public void InsertarDatoDigital(decimal CodEmpleado, object Archivo, decimal  CodDatoDigital, decimal Folio, int Kbyte, string Formato)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(DATODIGITAL, "I");
                Motor.Seguridad.PermisoEmpleado(CodEmpleado);

                // The binary parameter is declared with a size of 2000*1000 = 2,000,000 bytes.
                comando.CommandText = "INSERT INTO DATODIGITALEMPLEADO_TPP (CODEMPLEADO, DATODIGITAL, FOLIO, CODDATODIGITAL, KBYTES, FORMATO) VALUES (" +
                    Motor.CrearParam(comando, "CODEMPLEADO") + "," +
                    Motor.CrearParam(comando, DATODIGITAL, DbType.Binary, (2000*1000)) + "," +
                    Motor.CrearParam(comando, "FOLIO") + "," +
                    Motor.CrearParam(comando, "CODDATODIGITAL") + "," +
                    Motor.CrearParam(comando, "KBYTES") + "," +
                    Motor.CrearParam(comando, "FORMATO") + ")";
                Motor.ValorParam(comando, "CODEMPLEADO", CodEmpleado);
                Motor.ValorParam(comando, DATODIGITAL, Archivo);
                Motor.ValorParam(comando, "FOLIO", Folio);
                Motor.ValorParam(comando, "CODDATODIGITAL", CodDatoDigital);
                Motor.ValorParam(comando, "KBYTES", Kbyte);
                Motor.ValorParam(comando, "FORMATO", Formato);
                Motor.EjecutarNoQuery(comando);

                //STA INSERCION DE AUDITORIA
                DataTable dt = Seleccionar(CodEmpleado, CodDatoDigital, Folio);
                // The row is read back after the insert so the audit entry, tagged "I", holds the
                // stored values.
                string contenido = Motor.Auditoria.SerializarJson(dt);
                Motor.Auditoria.Pista(CodEmpleado, "PP", "DatoDigitalEmpleado", "I", contenido);
                //END INSERCION DE AUDITORIA
            }
        }

        //STA FUNCION PARA CARGAR FORMULARIO
        public IDbCommand CargarFiltro(decimal CodEmpleado)
        {
            Motor.Seguridad.Permiso(DATODIGITAL, "S");

            IDbCommand comando = Motor.CrearCommand(cnBD);
            {
                // A code of 0 adds no employee condition. The command is not disposed here, so the
                // caller owns it.
                if (CodEmpleado != 0)
                    comando.CommandText = comando.CommandText + " AND CODEMPLEADO=" + Motor.CrearParam(comando, "CODEMPLEADO", CodEmpleado);
                return comando;
            }
        }//END FUNCION PARA CARGAR FORMULARIO

        //STA FUNCION PARA ELIMINAR
        public void Eliminar(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio)
        {
            // Permission on the delete action and on the employee are both checked before the
            // command is built.
            Motor.Seguridad.Permiso(DATODIGITAL, "D");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = "DELETE FROM DATODIGITALEMPLEADO_TPP  WHERE CODEMPLEADO = " + Motor.CrearParam(comando, "CODEMPLEADO") + " AND CODDATODIGITAL = " + Motor.CrearParam(comando, "CODDATODIGITAL") +
                    " AND FOLIO = " + Motor.CrearParam(comando, "FOLIO");
                Motor.ValorParam(comando, "CODEMPLEADO", CodEmpleado);
                Motor.ValorParam(comando, "CODDATODIGITAL", CodDatoDigital);
                Motor.ValorParam(comando, "FOLIO", Folio);

                //STA AUDITORIA
                DataTable dt = Seleccionar(CodEmpleado, CodDatoDigital, Folio);
                // The snapshot is taken before the delete executes on the next line, because
                // afterwards the row would no longer exist to serialise.
                string contenido = Motor.Auditoria.SerializarJson(dt);
                Motor.EjecutarNoQuery(comando);
                Motor.Auditoria.Pista(CodEmpleado, "PP", "DatoDigitalEmpleado", "D", contenido);
                //END AUDITORIA
            }
        }//END FUNCION PARA ELIMINAR


        /// <summary>
        /// Returns the DESCRIPCION column of the matching row, converted with ToString.
        /// </summary>
        public string ObtenerNombreArchivo(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(DATODIGITAL, "S");

                comando.CommandText = "SELECT DESCRIPCION FROM DATODIGITALEMPLEADO_TPP  WHERE CODEMPLEADO = " + Motor.CrearParam(comando, "CODEMPLEADO") + " AND CODDATODIGITAL = " + Motor.CrearParam(comando, "CODDATODIGITAL") +
                   " AND FOLIO = " + Motor.CrearParam(comando, "FOLIO");
                Motor.ValorParam(comando, "CODEMPLEADO", CodEmpleado);
                Motor.ValorParam(comando, "CODDATODIGITAL", CodDatoDigital);
                Motor.ValorParam(comando, "FOLIO", Folio);
                return Motor.LeerEscalar(comando).ToString();
            }
        }

        /// <summary>
        /// Returns the number of rows for this employee and digital-data code as text, for example
        /// "0" when none exist.
        /// </summary>
        public string VerificaDatoDigital(decimal CodEmpleado, decimal CodDatoDigital)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(DATODIGITAL, "S");

                comando.CommandText = "SELECT COUNT(CODDATODIGITAL) as conteo FROM DATODIGITALEMPLEADO_TPP  WHERE CODEMPLEADO = " + Motor.CrearParam(comando, "CODEMPLEADO") + " AND CODDATODIGITAL = " + Motor.CrearParam(comando, "CODDATODIGITAL") ;
                Motor.ValorParam(comando, "CODEMPLEADO", CodEmpleado);
                Motor.ValorParam(comando, "CODDATODIGITAL", CodDatoDigital);
                return Motor.LeerEscalar(comando).ToString();
            }
        }

        /// <summary>
        /// Writes the DATODIGITAL column of one row to exactly the path given in Ruta, then records
        /// an audit entry tagged "S".
        /// </summary>
        public void DescargarArchivoEmpleado(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio, string Ruta)
        {
            long startIndex = 0;
            long retval;
            byte[] Buffer = new byte[1024 * 128];
            using (IDbConnection cnConsultaBD = Motor.CrearConnection())
            {
                cnConsultaBD.Open();
                try
                {
                    //Crear los parámetros del comando
                    using (IDbCommand cmdConsulta = Motor.CrearCommand(cnConsultaBD))
                    {

                        cmdConsulta.CommandText = "SELECT DATODIGITAL FROM DATODIGITALEMPLEADO_TPP WHERE CODEMPLEADO = " + Motor.CrearParam(cmdConsulta, "CODEMPLEADO") + " AND CODDATODIGITAL = " + Motor.CrearParam(cmdConsulta, "CODDATODIGITAL") +
                        " AND FOLIO = " + Motor.CrearParam(cmdConsulta, "FOLIO");
                        Motor.ValorParam(cmdConsulta, "CODEMPLEADO", CodEmpleado);
                        Motor.ValorParam(cmdConsulta, "CODDATODIGITAL", CodDatoDigital);
                        Motor.ValorParam(cmdConsulta, "FOLIO", Folio);
                        // File.Create truncates an existing file. The file is created before the
                        // reader runs, so a missing row leaves an empty file.
                        using (Stream fileStream = File.Create(Ruta))
                        {


                            using (IDataReader rdrConsulta = Motor.CrearDataReader(cmdConsulta, CommandBehavior.SequentialAccess))
                            {
                                if (rdrConsulta.Read())
                                {
                                    // Same chunked loop as the other overload: 128 KiB at a time,
                                    // advancing startIndex by the count returned.
                                    while ((retval = rdrConsulta.GetBytes(0, startIndex, Buffer, 0, 1024 * 128)) != 0)
                                    {
                                        fileStream.Write(Buffer, 0, (int)retval);
                                        fileStream.Flush();
                                        startIndex += retval;
                                    }
                                }
                            }
                        }
                    }
                    // Runs after the file stream has been disposed, so the audit happens only once
                    // the download completes without an exception.
                    DataTable dt = Seleccionar(CodEmpleado, CodDatoDigital, Folio);
                    string contenido = Motor.Auditoria.SerializarJson(dt);
                    Motor.Auditoria.Pista(CodEmpleado, "PP", "DatoDigitalEmpleado", "S", contenido);
                }
                finally
                {
                    // Closes the per-call connection even when the download or the audit throws.
                    // The enclosing using then disposes it.
                    cnConsultaBD.Close();
                }
            }
        }

        /// <summary>
        /// Next folio for an employee and digital-data code: the highest existing folio plus one.
        /// </summary>
        public decimal NuevoFolio(decimal CodEmpleado, decimal CodDatoDigital)
        {

            decimal CodArchivo;

            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = "SELECT MAX(D.FOLIO) FROM DATODIGITALEMPLEADO_TPP D  WHERE D.CODEMPLEADO =" + Motor.CrearParam(comando, "CODEMPLEADO") +
                            " AND D.CODDATODIGITAL = " + Motor.CrearParam(comando, "CODDATODIGITAL"); ;
                Motor.ValorParam(comando, "CODEMPLEADO", CodEmpleado);
                Motor.ValorParam(comando, "CODDATODIGITAL", CodDatoDigital);
                // The 0 passed to LeerEscalar goes with the case where MAX has no rows to
                // aggregate. If the value read is 0, the method returns 1; with an existing
                // maximum of 3, it returns 4.
                CodArchivo = Convert.ToDecimal(Motor.LeerEscalar(comando, 0));

            }
            return ++CodArchivo;
        }

        /// <summary>
        /// Next digital-data code for an employee, taken from the maximum across all that
        /// employee's rows. For example, existing codes 1 and 5 give 6.
        /// </summary>
        public decimal NuevoCodArchivo(decimal CodEmpleado)
        {

            decimal CodArchivo;

            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = "SELECT MAX(D.CODDATODIGITAL) FROM DATODIGITALEMPLEADO_TPP D  WHERE D.CODEMPLEADO =" + Motor.CrearParam(comando, "CODEMPLEADO");
                Motor.ValorParam(comando, "CODEMPLEADO", CodEmpleado);
                CodArchivo = Convert.ToDecimal(Motor.LeerEscalar(comando, 0));

            }
            return ++CodArchivo;
        }

        #endregion Metodos Publicos
    }
}
