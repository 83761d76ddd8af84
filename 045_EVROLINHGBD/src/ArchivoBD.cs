/*
 * Reads and writes stored files in Archivo_TH and employee digital data in
 * DATODIGITALEMPLEADO_TPP, all through the Motor passed to the constructor. The constructor builds
 * parameterized commands on one shared connection. Insertar, InsertarArchivo, Seleccionar and
 * Borrar fill those commands' parameters, run them and reload dsArchivo so the row can be
 * serialized for the audit trail. The two download methods open their own connection and stream a
 * binary column to disk in 128 KB chunks. Inserts and deletes on both tables call
 * Seguridad.Permiso before executing and Auditoria.Pista afterward.
 */
using EvbeLio.PP.BD;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Derives from BaseBD, which supplies Motor. The command fields are bound to cnBD and reused
    /// across calls, so a parameter value set by one method stays on its command until the next
    /// call overwrites it.
    /// </summary>
    public class ArchivoBD : BaseBD
    {
        // Instrucciones SQL propias del Data Layer.
        private IDbCommand dcIns;
        /// <summary>
        /// Same insert as dcIns plus the Kbytes column; only InsertarArchivo uses it.
        /// </summary>
        private IDbCommand dcInsArchivo;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Created anew by each FormatosExistentes call rather than in the constructor.
        /// </summary>
        private IDbCommand dcSelFormato;

        // Manejadores de la base de datos.
        private IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so every fill through it selects by whatever CodArchivo is currently set on
        /// dcSel.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daFormato;

        /// <summary>
        /// Replaced on every CargarFiltro(object, object) call; DataSourceFiltro reads its Filtro
        /// table.
        /// </summary>
        public DataSet dsFiltro;
        public DataSet dsFormato;

        // El DataSet de los resultados.
        public DataSet dsArchivo;
        /// <summary>
        /// Used both as the permission object name for digital data and as the binary parameter and
        /// column name in DATODIGITALEMPLEADO_TPP.
        /// </summary>
        public const string DATODIGITAL = "DATODIGITAL";

        // Constructor
        public ArchivoBD(Motor MotorBD) : base(MotorBD)
        {
            // Crear los componentes.
            dsArchivo = new DataSet("Archivo");
            // One connection serves all the commands created here; the download methods open
            // separate connections instead.
            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            this.dcInsArchivo = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);
            this.dcDel = this.Motor.CrearCommand(this.cnBD);
            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);

            // Each CrearParam call registers the named parameter on dcIns and yields the
            // placeholder text spliced into the SQL, so the placeholders line up with the column
            // list. ArchivoDato is declared binary with size 2000000.
            this.dcIns.CommandText = "INSERT INTO Archivo_TH(CodArchivo, ArchivoNombre, ArchivoDato," +
                                     " Formato, Fecha, Obs, Usuario, NivelPublicacion, RolPublicar)"
                                     + " Values(" + this.Motor.CrearParam(this.dcIns, "CodArchivo") + "," +
                                     this.Motor.CrearParam(this.dcIns, "ArchivoNombre") +
                                     "," + this.Motor.CrearParam(this.dcIns, "ArchivoDato", System.Data.DbType.Binary, 2000000)
                                     + "," + this.Motor.CrearParam(this.dcIns, "Formato") +
                                     "," + this.Motor.CrearParam(this.dcIns, "Fecha") + "," +
                                     this.Motor.CrearParam(this.dcIns, "Obs") +
                                     "," + this.Motor.CrearParam(this.dcIns, "Usuario") +
                                     "," + this.Motor.CrearParam(this.dcIns, "NivelPublicacion") + "," + this.Motor.CrearParam(this.dcIns, "RolPublicar") + ")";
            // Identical to dcIns except for the trailing Kbytes column and its parameter.
            this.dcInsArchivo.CommandText = "INSERT INTO Archivo_TH(CodArchivo, ArchivoNombre, ArchivoDato," +
                                     " Formato, Fecha, Obs, Usuario, NivelPublicacion, RolPublicar,Kbytes)"
                                     + " Values(" + this.Motor.CrearParam(this.dcInsArchivo, "CodArchivo") + "," +
                                     this.Motor.CrearParam(this.dcInsArchivo, "ArchivoNombre") +
                                     "," + this.Motor.CrearParam(this.dcInsArchivo, "ArchivoDato", System.Data.DbType.Binary, 2000000)
                                     + "," + this.Motor.CrearParam(this.dcInsArchivo, "Formato") +
                                     "," + this.Motor.CrearParam(this.dcInsArchivo, "Fecha") + "," +
                                     this.Motor.CrearParam(this.dcInsArchivo, "Obs") +
                                     "," + this.Motor.CrearParam(this.dcInsArchivo, "Usuario") +
                                     "," + this.Motor.CrearParam(this.dcInsArchivo, "NivelPublicacion") + "," + this.Motor.CrearParam(this.dcInsArchivo, "RolPublicar") + "," + this.Motor.CrearParam(this.dcInsArchivo, "Kbytes") + ")";
            // Returns the blob along with code and name; daDatos fills dsArchivo from this query.
            this.dcSel.CommandText = "Select CodArchivo,ArchivoNombre,ArchivoDato From Archivo_TH Where CodArchivo=" + this.Motor.CrearParam(this.dcSel, "CodArchivo");
            this.dcDel.CommandText = "Delete from Archivo_TH Where CodArchivo=" + this.Motor.CrearParam(this.dcDel, "CodArchivo");
        }

        /// <summary>
        /// Managed objects are disposed only when disposing is true; base.Dispose runs last in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dcIns.Dispose();
                this.dcInsArchivo.Dispose();
                this.dcUpd.Dispose();
                this.dcDel.Dispose();
                this.dcSel.Dispose();
            }

            this.cnBD = null;
            this.dcIns = null;
            this.dcUpd = null;
            this.dcDel = null;
            this.dcSel = null;

            base.Dispose(disposing);
        }

        // Métodos de acceso a datos

        public string DescargarArchivoDisco(Int64 CodArchivo, string Path)
        {
            // Writes the ArchivoDato blob of CodArchivo to Path plus the stored file name and
            // returns that path. Path is concatenated, not combined, so it must already end with a
            // directory separator.
            long StartIndex = 0;
            long Longitud;

            // 131072 bytes, which is 128 KB; each GetBytes call reads at most this many bytes.
            byte[] Buffer = new Byte[131072];
            string NombreArchivo = this.Motor.LeerEscalar("Select ArchivoNombre from Archivo_TH where CodArchivo=" + CodArchivo
                                                          , "Sin Nombre.txt").ToString();
            // GetFileName drops any directory part, so a stored name such as "..\x\a.pdf" becomes
            // "a.pdf" and the output lands directly in Path. Empty, "." and ".." names fall back
            // to "Sin Nombre.txt".
            NombreArchivo = System.IO.Path.GetFileName(NombreArchivo);
            if (string.IsNullOrEmpty(NombreArchivo) || NombreArchivo == "." || NombreArchivo == "..")
                NombreArchivo = "Sin Nombre.txt";

            // FileMode.Create overwrites an existing file of the same name. The file is created
            // before the query runs, so an unknown CodArchivo still leaves an empty file behind.
            using (System.IO.FileStream ArchivoSalida = new System.IO.FileStream(Path + NombreArchivo, System.IO.FileMode.Create))



            using (IDbConnection cnDescarga = this.Motor.CrearConnection())
            {
                // Opened explicitly here and disposed by its using block; cnBD plays no part in
                // the download.
                cnDescarga.Open();

                using (IDbCommand dcDescarga = this.Motor.CrearCommand(cnDescarga))
                {
                    dcDescarga.CommandText = "Select ArchivoDato from Archivo_TH where CodArchivo=" + this.Motor.CrearParam(dcDescarga, "CodArchivo");
                    this.Motor.ValorParam(dcDescarga, "CodArchivo", CodArchivo);
                    // SequentialAccess lets GetBytes stream column 0 in pieces instead of loading
                    // the whole blob at once, and read offsets may only move forward.
                    using (IDataReader drDescarga = this.Motor.CrearDataReader(dcDescarga, CommandBehavior.SequentialAccess))
                    {
                        if (drDescarga.Read())
                        {
                            do
                            {
                                // Reads from offset StartIndex. For example, a 300000-byte blob
                                // yields reads of 131072, 131072 and 37856 bytes, then 0, which
                                // ends the loop.
                                Longitud = drDescarga.GetBytes(0, StartIndex, Buffer, 0, 131072);
                                if (Longitud == 0)
                                    break;

                                // Longitud is at most 131072, so the cast to int cannot truncate.
                                ArchivoSalida.Write(Buffer, 0, (int)Longitud);
                                ArchivoSalida.Flush();
                                // Advancing by the bytes actually read keeps the next read
                                // contiguous with the data already written.
                                StartIndex += Longitud;

                            } while (true);

                            ArchivoSalida.Flush();
                            ArchivoSalida.Close();
                        }

                    }
                }
                // Returned even when no row matched; in that case the file exists but is empty.
                return Path + NombreArchivo;
            }
        }

        #region Datos digitales

        /// <summary>
        /// Inserts one employee digital-data row holding Archivo as a binary value after the insert
        /// permission check, then logs Observaciones. NuevoCodArchivo and NuevoFolio compute
        /// candidate values for the CodDatoDigital and Folio keys.
        /// </summary>
        public void InsertarDatoDigital(decimal CodEmpleado, object Archivo, decimal CodDatoDigital, decimal Folio, string Descripcion)
        {
            // Built from the keys before the insert, e.g. "DATO DIGITAL CodEmpleado=7 -
            // CodDatoDigital=2 - Folio=1 - Descripción=...".
            string Observaciones = "DATO DIGITAL" + " CodEmpleado=" + CodEmpleado.ToString() + "" +
                                   " - " + "CodDatoDigital=" + CodDatoDigital.ToString() +
                                   " - " + "Folio=" + Folio.ToString() +
                                                " - " + "Descripción=" + Descripcion;
            using (IDbCommand dcDatoDigital = this.Motor.CrearCommand(cnBD))
            {

                // Checked before the command text is set and before anything runs.
                this.Motor.Seguridad.Permiso(DATODIGITAL, "I");

                dcDatoDigital.CommandText = "INSERT INTO DATODIGITALEMPLEADO_TPP " +
                                            "(CODEMPLEADO, DATODIGITAL, FOLIO, CODDATODIGITAL, DESCRIPCION) " +
                                            "VALUES (" + this.Motor.CrearParam(dcDatoDigital, "CODEMPLEADO") + "," +
                                            this.Motor.CrearParam(dcDatoDigital, DATODIGITAL, System.Data.DbType.Binary, 2000000) + "," +
                                            this.Motor.CrearParam(dcDatoDigital, "FOLIO") + "," +
                                            this.Motor.CrearParam(dcDatoDigital, "CODDATODIGITAL") + "," +
                                            this.Motor.CrearParam(dcDatoDigital, "DESCRIPCION") + ")";

                this.Motor.ValorParam(dcDatoDigital, "CODEMPLEADO", CodEmpleado);
                // Archivo is typed object, so whatever value the provider accepts for a binary
                // parameter can be passed.
                this.Motor.ValorParam(dcDatoDigital, DATODIGITAL, Archivo);
                this.Motor.ValorParam(dcDatoDigital, "FOLIO", Folio);
                this.Motor.ValorParam(dcDatoDigital, "CODDATODIGITAL", CodDatoDigital);
                this.Motor.ValorParam(dcDatoDigital, "DESCRIPCION", Descripcion);
                this.Motor.EjecutarNoQuery(dcDatoDigital);
                // Reached only after EjecutarNoQuery returns.
                this.Motor.Auditoria.Pista("HG", "DatoDigitalEmpleado", "I", Observaciones);
            }
        }
        /// <summary>
        /// Next folio for an employee and digital-data code is MAX(FOLIO) plus one; for example,
        /// stored folios 1, 2 and 4 give 5. MAX yields NULL when that employee has no rows for the
        /// code.
        /// </summary>
        public decimal NuevoFolio(decimal CodEmpleado, decimal CodDatoDigital)
        {
            decimal folio;
            using (IDbCommand dcSelFolio = this.Motor.CrearCommand(cnBD)) 
            {
                dcSelFolio.CommandText = "SELECT MAX(D.FOLIO) FROM DATODIGITALEMPLEADO_TPP D  WHERE D.CODEMPLEADO =" + this.Motor.CrearParam(dcSelFolio, "CODEMPLEADO") + " AND D.CODDATODIGITAL = " + this.Motor.CrearParam(dcSelFolio, "CODDATODIGITAL");

                this.Motor.ValorParam(dcSelFolio, "CODEMPLEADO", CodEmpleado);
                this.Motor.ValorParam(dcSelFolio, "CODDATODIGITAL", CodDatoDigital);

                folio = Convert.ToDecimal(this.Motor.LeerEscalar(dcSelFolio, 0));
            }

            // The prefix increment returns the incremented value, so a maximum of 4 yields 5.
            return ++folio;
        }
        /// <summary>
        /// Computes the next CODDATODIGITAL for an employee as MAX over all that employee's rows
        /// plus one, regardless of folio.
        /// </summary>
        public decimal NuevoCodArchivo(decimal CodEmpleado)
        {
            decimal codArchivo;
            using (IDbCommand dcSelFolio = this.Motor.CrearCommand(cnBD))
            {
                dcSelFolio.CommandText = "SELECT MAX(D.CODDATODIGITAL) FROM DATODIGITALEMPLEADO_TPP D  WHERE D.CODEMPLEADO =" + this.Motor.CrearParam(dcSelFolio, "CODEMPLEADO");

                this.Motor.ValorParam(dcSelFolio, "CODEMPLEADO", CodEmpleado);

                codArchivo = Convert.ToDecimal(this.Motor.LeerEscalar(dcSelFolio, 0));
            }

            return ++codArchivo;
        }
        /// <summary>
        ///                 Obtiene un dataset con los datos del filtro indicado, filtra por empleado.
        /// </summary>
        /// <param name="CodEmpleado"> Decimal que representa al Codigo del Empleado
        /// </param>
        /// <returns> Dataset con el filtro deseado.
        /// </returns>
        public DataSet CargarFiltro(decimal CodEmpleado)
        {
            // Returns a new DataSet with one table, DatoDigital, holding the columns Codigo, Folio
            // and Descripcion; the binary column is not read.
            DataSet dsResultado = new DataSet();

            this.Motor.Seguridad.Permiso(DATODIGITAL, "S");

            DataTable dtFiltro = new DataTable("DatoDigital");

            string cadenaConsulta = "SELECT CodDatoDigital Codigo,  Folio , Descripcion  FROM DATODIGITALEMPLEADO_TPP";

            using (IDbCommand dcFiltro = this.Motor.CrearCommand(cnBD))
            {
                // A CodEmpleado of 0 means no employee filter: every row is returned, ordered by
                // employee, then Codigo and Folio.
                if (CodEmpleado != 0)
                {
                    // The parameter is created only in this branch, so the unfiltered query
                    // carries none.
                    cadenaConsulta = cadenaConsulta + " WHERE CODEMPLEADO=" + this.Motor.CrearParam(dcFiltro, "CODEMPLEADO");
                    cadenaConsulta += " ORDER BY Codigo,Folio";
                    this.Motor.ValorParam(dcFiltro, "CODEMPLEADO", CodEmpleado);
                }
                else
                    cadenaConsulta += " ORDER BY CODEMPLEADO,Codigo,Folio";

                dcFiltro.CommandText = cadenaConsulta;

                this.Motor.CargarDatos(dtFiltro, dcFiltro, true);
            }

            dsResultado.Tables.Add(dtFiltro);
            return dsResultado;
        }

        /// <summary>
        /// Deletes the row keyed by employee, code and folio after the delete permission check.
        /// </summary>
        public void Eliminar(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio)
        {
            this.Motor.Seguridad.Permiso(DATODIGITAL, "D");

            using (IDbCommand dcEliminar = this.Motor.CrearCommand(cnBD))
            {
                dcEliminar.CommandText = "DELETE FROM DATODIGITALEMPLEADO_TPP  WHERE CODEMPLEADO = " + this.Motor.CrearParam(dcEliminar, "CODEMPLEADO") + " AND CODDATODIGITAL = " + this.Motor.CrearParam(dcEliminar, "CODDATODIGITAL") +
                                                " AND FOLIO = " + this.Motor.CrearParam(dcEliminar, "FOLIO");

                this.Motor.ValorParam(dcEliminar, "CODEMPLEADO", CodEmpleado);
                this.Motor.ValorParam(dcEliminar, "CODDATODIGITAL", CodDatoDigital);
                this.Motor.ValorParam(dcEliminar, "FOLIO", Folio);

                // Must run before EjecutarNoQuery; afterwards the row is gone and the serialized
                // data would hold no row.
                DataTable Datos = Seleccionar(CodEmpleado, CodDatoDigital, Folio);
                string ObservacionesPista = this.Motor.Auditoria.SerializarJson(Datos);

                this.Motor.EjecutarNoQuery(dcEliminar);
                // This Pista overload takes CodEmpleado first and logs under "PP", unlike the "HG"
                // calls elsewhere in the class.
                this.Motor.Auditoria.Pista(CodEmpleado, "PP", "DatoDigitalEmpleado", "D", ObservacionesPista);
            }
        }

        /// <summary>
        /// Reads the metadata columns for one key, without the DATODIGITAL blob and without a
        /// permission check. Eliminar calls it to capture the row it is about to delete.
        /// </summary>
        public DataTable Seleccionar(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio)
        {
            using (IDbCommand dcSeleccionar = this.Motor.CrearCommand(cnBD))
            {
                dcSeleccionar.CommandText = "SELECT CODEMPLEADO, CODDATODIGITAL, FOLIO, KBYTES, FORMATO FROM DATODIGITALEMPLEADO_TPP" +
                                  " WHERE CODEMPLEADO = " + this.Motor.CrearParam(dcSeleccionar, "CODEMPLEADO") + " AND CODDATODIGITAL = " +
                                  this.Motor.CrearParam(dcSeleccionar, "CODDATODIGITAL") + " AND FOLIO = " +
                                  this.Motor.CrearParam(dcSeleccionar, "FOLIO");

                this.Motor.ValorParam(dcSeleccionar, "CODEMPLEADO", CodEmpleado);
                this.Motor.ValorParam(dcSeleccionar, "CODDATODIGITAL", CodDatoDigital);
                this.Motor.ValorParam(dcSeleccionar, "FOLIO", Folio);

                DataTable Datos = this.Motor.CargarDatos(dcSeleccionar);

                return Datos;
            }
        }
        /// <summary>
        /// Returns the DESCRIPCION column for the given key after the select permission check.
        /// </summary>
        public string ObtenerNombreArchivo(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio)
        {
            using (IDbCommand dcAuxiliar = this.Motor.CrearCommand(cnBD))
            {
                this.Motor.Seguridad.Permiso(DATODIGITAL, "S");

                dcAuxiliar.CommandText = "SELECT DESCRIPCION FROM DATODIGITALEMPLEADO_TPP " +
                                         " WHERE CODEMPLEADO = " + this.Motor.CrearParam(dcAuxiliar, "CODEMPLEADO") + " AND CODDATODIGITAL = " +
                                         this.Motor.CrearParam(dcAuxiliar, "CODDATODIGITAL") + " AND FOLIO = " + this.Motor.CrearParam(dcAuxiliar, "FOLIO");

                this.Motor.ValorParam(dcAuxiliar, "CODEMPLEADO", CodEmpleado);
                this.Motor.ValorParam(dcAuxiliar, "CODDATODIGITAL", CodDatoDigital);
                this.Motor.ValorParam(dcAuxiliar, "FOLIO", Folio);

                return this.Motor.LeerEscalar(dcAuxiliar).ToString();
            }
        }

        /// <summary>
        /// Streams the DATODIGITAL blob for one key into Ruta, replacing any existing file, with
        /// the same 128 KB chunk loop as DescargarArchivoDisco. Ruta is created before the reader
        /// runs, so a missing key leaves an empty file.
        /// </summary>
        public void CrearArchivoEmpleado(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio, string Ruta)
        {

            long StartIndex = 0;
            long Longitud;

            byte[] Buffer = new Byte[131072];

            // A separate connection, opened explicitly, carries the sequential reader.
            using (IDbConnection cnBDoc = this.Motor.CrearConnection())
            {
                cnBDoc.Open();

                using (IDbCommand dcDocumento = this.Motor.CrearCommand(cnBDoc))
                {
                    dcDocumento.CommandText = "SELECT DATODIGITAL FROM DATODIGITALEMPLEADO_TPP " +
                                              "WHERE CODEMPLEADO = " + this.Motor.CrearParam(dcDocumento, "CODEMPLEADO") + " AND CODDATODIGITAL = " +
                                              this.Motor.CrearParam(dcDocumento, "CODDATODIGITAL") + " AND FOLIO = " + this.Motor.CrearParam(dcDocumento, "FOLIO");

                    this.Motor.ValorParam(dcDocumento, "CODEMPLEADO", CodEmpleado);
                    this.Motor.ValorParam(dcDocumento, "CODDATODIGITAL", CodDatoDigital);
                    this.Motor.ValorParam(dcDocumento, "FOLIO", Folio);

                    using (System.IO.Stream stream = System.IO.File.Create(Ruta))
                    using (IDataReader drDocumento = this.Motor.CrearDataReader(dcDocumento, CommandBehavior.SequentialAccess))
                    {
                        if (drDocumento.Read()) //Si encontramos el archivo
                        {

                            do //mientras haya datos
                            {
                                Longitud = drDocumento.GetBytes(0, StartIndex, Buffer, 0, 131072);
                                if (Longitud == 0)
                                    break; //si no se leyeron bytes se terminó la escritura del archivo y se rompe el ciclo

                                stream.Write(Buffer, 0, (int)Longitud); //si no se escribe en el archivo
                                stream.Flush();
                                StartIndex += Longitud; //para mantener la poscion en donde se va a escribir

                            } while (true);
                        }

                    }
                }
            }
        }
        #endregion
        // Here is where every operation goes.
        public void Insertar(decimal CodArchivo, string ArchivoNombre, byte[] ArchivoDato, object Formato,
                             DateTime Fecha, object Obs, string Usuario, object NivelPublicacion, object RolPublicar)
        {
            // Fills the shared dcIns parameters and executes it, then reloads the new row into
            // dsArchivo through Seleccionar(CodArchivo, true) so its JSON goes to the audit trail.
            // That reload is skipped on SqlClient inside an active transaction, and the serialized
            // table then holds whatever dsArchivo held before.
            this.Motor.Seguridad.Permiso("Archivo", "I");

            this.Motor.ValorParam(this.dcIns, "CodArchivo", CodArchivo);
            this.Motor.ValorParam(this.dcIns, "ArchivoNombre", ArchivoNombre);
            this.Motor.ValorParam(this.dcIns, "ArchivoDato", ArchivoDato);
            this.Motor.ValorParam(this.dcIns, "Formato", Formato);
            this.Motor.ValorParam(this.dcIns, "Fecha", Fecha);
            this.Motor.ValorParam(this.dcIns, "Obs", Obs);
            this.Motor.ValorParam(this.dcIns, "Usuario", Usuario);
            this.Motor.ValorParam(this.dcIns, "NivelPublicacion", NivelPublicacion);
            this.Motor.ValorParam(this.dcIns, "RolPublicar", RolPublicar);


            this.Motor.EjecutarNoQuery(this.dcIns);

            Seleccionar(CodArchivo, true);

            String ObservacionesPista = this.Motor.Auditoria.SerializarJson(dsArchivo.Tables["Archivo_TH"]);
            this.Motor.Auditoria.Pista("HG", "Archivo", "I", ObservacionesPista);
        }
        public void InsertarArchivo(decimal CodArchivo, string ArchivoNombre, byte[] ArchivoDato, object Formato,
                          DateTime Fecha, object Obs, string Usuario, object NivelPublicacion, object RolPublicar, int Kbytes)
        {
            // Same flow as Insertar, but through dcInsArchivo, which also stores Kbytes.
            this.Motor.Seguridad.Permiso("Archivo", "I");

            this.Motor.ValorParam(this.dcInsArchivo, "CodArchivo", CodArchivo);
            this.Motor.ValorParam(this.dcInsArchivo, "ArchivoNombre", ArchivoNombre);
            this.Motor.ValorParam(this.dcInsArchivo, "ArchivoDato", ArchivoDato);
            this.Motor.ValorParam(this.dcInsArchivo, "Formato", Formato);
            this.Motor.ValorParam(this.dcInsArchivo, "Fecha", Fecha);
            this.Motor.ValorParam(this.dcInsArchivo, "Obs", Obs);
            this.Motor.ValorParam(this.dcInsArchivo, "Usuario", Usuario);
            this.Motor.ValorParam(this.dcInsArchivo, "NivelPublicacion", NivelPublicacion);
            this.Motor.ValorParam(this.dcInsArchivo, "RolPublicar", RolPublicar);
            this.Motor.ValorParam(this.dcInsArchivo, "Kbytes", Kbytes);


            this.Motor.EjecutarNoQuery(this.dcInsArchivo);

            Seleccionar(CodArchivo, true);

            String ObservacionesPista = this.Motor.Auditoria.SerializarJson(dsArchivo.Tables["Archivo_TH"]);
            this.Motor.Auditoria.Pista("HG", "Archivo", "I", ObservacionesPista);
        }

        /// <summary>
        /// Loads the row for CodArchivo into dsArchivo's Archivo_TH table after the select
        /// permission check, then logs it with action "S". Because it goes through the shared
        /// dcSel, the CodArchivo value stays set on that command.
        /// </summary>
        public void Seleccionar(decimal CodArchivo)
        {
            this.Motor.Seguridad.Permiso("Archivo", "S");

            this.Motor.ValorParam(this.dcSel, "CodArchivo", CodArchivo);

            this.Motor.CargarDatos(this.dsArchivo, this.daDatos, "Archivo_TH");

            String ObservacionesPista = this.Motor.Auditoria.SerializarJson(dsArchivo.Tables["Archivo_TH"]);
            this.Motor.Auditoria.Pista("HG", "Archivo", "S", ObservacionesPista);
        }
        /// <summary>
        /// Reloads dsArchivo with no permission check and no audit entry; Insertar, InsertarArchivo
        /// and Borrar call it only to obtain audit text.
        /// </summary>
        public void Seleccionar(decimal CodArchivo, bool auditoriaConsulta)
        {
            // Equivalent to "not SqlClient, or no active transaction": SqlClient with
            // TransaccionActiva true skips the load, and any other provider loads regardless of
            // transaction state.
            if ((this.Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient) || (this.Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !this.Motor.TransaccionActiva))
            {
                this.Motor.ValorParam(this.dcSel, "CodArchivo", CodArchivo);

                this.Motor.CargarDatos(this.dsArchivo, this.daDatos, "Archivo_TH");
            }
        }


        /// <summary>
        /// Loads the rows whose ArchivoNombre equals Nombre into dsArchivo's Archivo_TH table, with
        /// no permission check and no audit entry.
        /// </summary>
        public void Seleccionar(string Nombre)
        {
            using (IDbCommand dcAuxiliar = this.Motor.CrearCommand(cnBD))
            {
                String NombreArchivo;
                NombreArchivo = " ArchivoNombre=" + Nombre;

                // A separate command filters by ArchivoNombre, so the shared dcSel keeps
                // filtering by CodArchivo.
                dcAuxiliar.CommandText = "Select CodArchivo,ArchivoNombre,ArchivoDato From Archivo_TH Where ArchivoNombre=" + this.Motor.CrearParam(dcAuxiliar, "ArchivoNombre");
                this.Motor.ValorParam(dcAuxiliar, "ArchivoNombre", Nombre);
                // A new adapter is created around dcAuxiliar for this one fill.
                this.Motor.CargarDatos(this.dsArchivo, this.Motor.CrearDataAdapter(dcAuxiliar), "Archivo_TH");
            }
        }

        /// <summary>
        /// Serializes the row before the DELETE so the audit entry keeps the removed data, which is
        /// passed to Pista after an empty string.
        /// </summary>
        public void Borrar(decimal CodArchivo)
        {
            String DatosBorrados;

            this.Motor.Seguridad.Permiso("Archivo", "D");
            // The delete parameter is set first. The select in between goes through dcSel and
            // leaves dcDel untouched.
            this.Motor.ValorParam(this.dcDel, "CodArchivo", CodArchivo);

            //Para la auditoria
            Seleccionar(CodArchivo, true);
            DatosBorrados = this.Motor.Auditoria.SerializarJson(dsArchivo.Tables["Archivo_TH"]);
            this.Motor.EjecutarNoQuery(this.dcDel);

            this.Motor.Auditoria.Pista("HG", "Archivo", "D", "", DatosBorrados);
        }

        // Funcion que rellena el dataset para ver todos los datos de Archivo_TH
        public void CargarFiltro(object ArchivoNombre, object Formato)
        {
            // Fills the Filtro table of a new ArchivoFltDs with the current database user's files,
            // optionally narrowed by a name pattern and an exact format. An empty ToString result
            // means no filter for that argument, and a null argument throws at ToString.
            string ObservacionesPista;
            string NombreArchivo = "";

            using (IDbCommand dcFiltro = this.Motor.CrearCommand(cnBD))
            {
                // The user value comes from Certificado.UsuarioBD, so only rows whose Usuario
                // equals it appear.
                dcFiltro.CommandText = "Select CodArchivo, ArchivoNombre, Formato, Fecha from Archivo_TH Where Usuario="
                                       + this.Motor.CrearParam(dcFiltro, "Usuario", this.Motor.Certificado.UsuarioBD.ToString());

                if (ArchivoNombre.ToString() != "")
                {
                    // DividirParaLike receives the text, the column name and dcFiltro; its
                    // returned text is appended after And.
                    dcFiltro.CommandText = dcFiltro.CommandText + " And " + this.Motor.Sql.DividirParaLike(ArchivoNombre.ToString(), "ArchivoNombre", dcFiltro);
                }
                if (Formato.ToString() != "")
                {
                    dcFiltro.CommandText = dcFiltro.CommandText + " And Formato="
                                           + this.Motor.CrearParam(dcFiltro, "Formato", Formato.ToString());
                }

                // dsFiltro and daFiltro are replaced on each call; DataSourceFiltro reads
                // dsFiltro's Filtro table.
                dsFiltro = new ArchivoFltDs();
                daFiltro = this.Motor.CrearDataAdapter(dcFiltro);
                this.Motor.CargarDatos(this.dsFiltro, this.daFiltro, "Filtro", true);

                dcFiltro.Dispose();
                dsFiltro.Dispose();
            }
        }
        /// <summary>
        /// Builds only a condition fragment that starts with "AND USUARIO = ...", so the caller
        /// must append it to a query that already has a WHERE clause. Empty-string arguments add no
        /// condition.
        /// </summary>
        public IDbCommand CargarFiltro(object CodArchivo, object ArchivoNombre, object Formato)
        {
            using (IDbCommand dcFiltro = this.Motor.CrearCommand(cnBD))
            {
                dcFiltro.CommandText = "AND USUARIO = " + this.Motor.CrearParam(dcFiltro, "USUARIO", this.Motor.Certificado.UsuarioBD.ToString());

                // CodArchivo is bound in its string form.
                if (CodArchivo.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND CODARCHIVO = " + this.Motor.CrearParam(dcFiltro, "CODARCHIVO", CodArchivo.ToString());
                if (ArchivoNombre.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND " + this.Motor.Sql.DividirParaLike(ArchivoNombre.ToString(), "ArchivoNombre", dcFiltro);
                if (Formato.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND FORMATO =" + this.Motor.CrearParam(dcFiltro, "FORMATO", Formato.ToString());

                return dcFiltro;
            }
        }

        /// <summary>
        /// dsFiltro stays null until CargarFiltro(object, object) has run, so reading this earlier
        /// throws.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return this.dsFiltro.Tables["Filtro"]; }
        }

        // Recogemos todos los formatos existentes en la tabla
        public void FormatosExistentes()
        {

            // Fills a new DataSet's Formato table with one row per distinct Formato value, using
            // GROUP BY.
            using (this.dcSelFormato = this.Motor.CrearCommand(cnBD))
            {
                this.dsFormato = new DataSet("Formato");
                this.daFormato = this.Motor.CrearDataAdapter(dcSelFormato);
                this.dcSelFormato.CommandText = "select Formato from Archivo_TH group by Formato";

                this.Motor.CargarDatos(this.dsFormato, this.daFormato, "Formato", true);

                dcSelFormato.Dispose();
                dsFormato.Dispose();
            }
        }

        /// <summary>
        /// dsFormato stays null until FormatosExistentes has run.
        /// </summary>
        public DataTable DataSourceFormato
        {
            get { return this.dsFormato.Tables["Formato"]; }
        }
        /// <summary>
        /// Returns the stored ArchivoNombre for a CodArchivo given as text; an empty code returns
        /// "" without querying.
        /// </summary>
        public string ValidaArchivo(string CodArchivo)
        {
            using (IDbCommand dcAuxiliar = this.Motor.CrearCommand(this.cnBD))
            {
                // Tested after the command is created; the using block still disposes it on this
                // early return.
                if (CodArchivo == "")
                    return "";

                dcAuxiliar.CommandText = "Select archivonombre from archivo_th where CodArchivo= " + this.Motor.CrearParam(dcAuxiliar, "CodArchivo", CodArchivo);
                return this.Motor.LeerEscalar(dcAuxiliar, "").ToString();
            }

        }
        /// <summary>
        /// Updates VALOR1 and VALOR2 of the LISTAVALOR_TH row keyed by clase when that row exists,
        /// and inserts a new row otherwise; valor2 defaults to "0". Both commands share a private
        /// connection that the finally block releases.
        /// </summary>
        public void UlimaLinea(string clase, string valor1, string valor2 = "0")
        {
            IDbConnection cn = this.Motor.CrearConnection();
            IDbCommand dcAuxiliar = this.Motor.CrearCommand(cn);
            IDbCommand dcExiste = this.Motor.CrearCommand(cn);
            try
            {

                // A non-blank CODLISTAVALOR read back means the row is present; an empty read
                // leads to the insert branch.
                dcExiste.CommandText = "SELECT CODLISTAVALOR FROM LISTAVALOR_TH WHERE CODLISTAVALOR = " + this.Motor.CrearParam(dcExiste, "CODLISTAVALOR", clase);
                string Existe = this.Motor.LeerEscalar(dcExiste, string.Empty).ToString();
                if (!string.IsNullOrWhiteSpace(Existe))
                {
                    dcAuxiliar.CommandText = "UPDATE LISTAVALOR_TH SET VALOR1 = " + this.Motor.CrearParam(dcAuxiliar, "valor1", valor1) + "," +
                                             "VALOR2 = " + this.Motor.CrearParam(dcAuxiliar, "valor2", valor2) 
                                                    + " WHERE CODLISTAVALOR = " + this.Motor.CrearParam(dcAuxiliar, "CODLISTAVALOR", clase);



                    this.Motor.EjecutarNoQuery(dcAuxiliar);
                }
                else
                {
                    // Same three values as the update, bound under the same parameter names.
                    dcAuxiliar.CommandText = "INSERT INTO LISTAVALOR_TH (CODLISTAVALOR, VALOR1, VALOR2) VALUES (" + this.Motor.CrearParam(dcAuxiliar, "CODLISTAVALOR", clase) + ", " + this.Motor.CrearParam(dcAuxiliar, "valor1", valor1) + ", " + this.Motor.CrearParam(dcAuxiliar, "valor2", valor2) + ")";
                    this.Motor.EjecutarNoQuery(dcAuxiliar);
                }
            }
            finally
            {
                cn.Dispose();
                dcAuxiliar.Dispose();
                dcExiste.Dispose();
            }
        }
    }
}
