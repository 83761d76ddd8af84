/*
 * Runs a flat-file import in two calls on one instance: Inicializar records the request, marks it
 * in process and downloads the stored file, then Ejecutar reads it line by line, hands each line's
 * fields to a caller-supplied action and writes one result line per line into memory. The result
 * text is attached to the request as a TXT file before the request is marked finished, and
 * Insertar gives the actions a common way to store fields as one table row.
 */
using System;
using System.Data;
using System.IO;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.Proceso
{
    /// <summary>
    /// Lectura de un archivo cargado (ArchivoBD) para los procesos de importación que lanza ImportarDatosFltUC
    /// (Importar*SSTPrc, ImportarLibranzaPrc ...): los mismos pasos que ImportarAnularAusenciaPrc (petición en proceso,
    /// descarga a Archivos, una línea de resultado por línea, archivo de resultado en la petición y estado Terminado).
    /// </summary>
    public class ImportarArchivoPlano
    {
        private Motor Motor;
        private long lCodArchivo;
        private long lPeticion;
        private string sSeparador;
        private string sAccion;
        /// <summary>
        /// Set by Inicializar and opened by Ejecutar, so Inicializar must run first.
        /// </summary>
        private string sArchivoDescargado;

        public ImportarArchivoPlano(Motor Motor)
        {
            this.Motor = Motor;
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            lCodArchivo = CodArchivo;
            sSeparador = Separador;
            lPeticion = Peticion;
            sAccion = Accion;

            string sRutaPaquete = AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar + "Archivos" + Path.DirectorySeparatorChar;

            using (PeticionBD oPeticionBD = new PeticionBD(Motor))
            {
                oPeticionBD.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Iniciando...");
            }

            using (ArchivoBD oArchivoBD = new ArchivoBD(Motor))
            {
                sArchivoDescargado = oArchivoBD.DescargarArchivoDisco(lCodArchivo, sRutaPaquete);
            }
        }

        /// <summary>
        /// Pasa los campos de cada línea (partida por el separador) a ProcesarLinea; una excepción rechaza la línea con su mensaje.
        /// </summary>
        public void Ejecutar(string Item, Action<string[]> ProcesarLinea)
        {
            // Item tells the start and end audit entries of each import option apart.
            string sParams = String.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}", lPeticion, "IMPARCHIVO", Item);
            Motor.Auditoria.Pista("IMP", "Importacion", "E", sParams);

            int iLineasProcesadas = 0, iLineasImportadas = 0, iLineasFallidas = 0;
            MemoryStream MSSalida = new MemoryStream();
            StreamWriter SwSalida = new StreamWriter(MSSalida);

            using (StreamReader STRreader = new StreamReader(File.OpenRead(sArchivoDescargado)))
            using (PeticionBD oPeticionBD = new PeticionBD(Motor))
            {
                string sLinea;
                while ((sLinea = STRreader.ReadLine()) != null)
                {
                    // Blank or whitespace-only lines are skipped without being counted, so line
                    // numbers in the result count only non-blank lines: with lines "a", "", "b",
                    // the line "b" is reported as Linea 2.
                    if (sLinea.Trim().Length == 0)
                        continue;
                    iLineasProcesadas++;
                    oPeticionBD.CambiarEstado(lPeticion, enumPeticionEstado.Proceso, "Procesando Linea:" + iLineasProcesadas.ToString());
                    try
                    {
                        // Every character of the separator string splits, and empty fields are
                        // kept: with separator ";" the line "1;;x" gives "1", "" and "x". Only an
                        // exception thrown here is caught. It rejects just this line with its
                        // message, and the loop goes on.
                        ProcesarLinea(sLinea.Split(sSeparador.ToCharArray()));
                        SwSalida.WriteLine("Linea " + iLineasProcesadas.ToString() + ": ---> Importada");
                        iLineasImportadas++;
                    }
                    catch (Exception ex)
                    {
                        SwSalida.WriteLine("Linea " + iLineasProcesadas.ToString() + ": ---> " + ex.Message);
                        iLineasFallidas++;
                    }
                }

                SwSalida.WriteLine("Numero registros Procesados:" + iLineasProcesadas.ToString() + " Numero registros Importados:" + iLineasImportadas.ToString() + " Numero registros Rechachazados:" + iLineasFallidas.ToString());
                // Flush moves the buffered text into the memory stream before it is attached.
                SwSalida.Flush();

                oPeticionBD.CambiarEstado(lPeticion, enumPeticionEstado.Proceso, "Insertando Archivo");
                using (HerramientasReportes oHerramientasReportes = new HerramientasReportes(Motor))
                {
                    oHerramientasReportes.InsertarArchivo(lPeticion, MSSalida, "TXT");
                }
                // A file with no non-blank lines still ends Terminado, marked as without data.
                oPeticionBD.CambiarEstado(lPeticion, enumPeticionEstado.Terminado, iLineasProcesadas == 0 ? "Archivo Procesado(Sin Datos)" : "Archivo Procesado");
            }
            SwSalida.Close();

            sParams = String.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}", lPeticion, "IMPARCHIVO", Item);
            Motor.Auditoria.Pista("IMP", "Importacion", "E", sParams);
        }

        /// <summary>
        /// Inserta los valores, en su orden, como una fila de la tabla (un campo vacío va como nulo).
        /// </summary>
        public void Insertar(string Tabla, params object[] Valores)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                string sValores = "";
                for (int i = 0; i < Valores.Length; i++)
                {
                    // Strings are trimmed, and whitespace-only ones become DBNull; other values
                    // pass unchanged, e.g. " 5 ", "  " and 7 become "5", DBNull and 7.
                    object oValor = Valores[i] is string ? (((string)Valores[i]).Trim().Length == 0 ? (object)DBNull.Value : ((string)Valores[i]).Trim()) : Valores[i];
                    sValores += (i == 0 ? "" : ", ") + Motor.CrearParam(Comando, "Campo" + i.ToString(), oValor);
                }
                // No column list is given, so values fill the table's columns by position, and
                // their count must match the table's columns.
                Comando.CommandText = "INSERT INTO " + Tabla + " VALUES (" + sValores + ")";
                Motor.EjecutarNoQuery(Comando);
            }
        }
    }
}
