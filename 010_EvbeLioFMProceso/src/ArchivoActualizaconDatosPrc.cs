/*
 * Exports the rows of the ArchivoActualizaconDatos table whose fechaBusqueda falls in a date range
 * into one semicolon-separated flat file, reading either one entity's database or every entity
 * returned by MultiEntidadBD. Inicializar must run first: it stores the request code and flags,
 * sets the request to Proceso and reads the entity code and both dates. Ejecutar then builds an
 * engine per entity through Conexion, streams each reader's rows through HerramientasReportes, and
 * closes and stores the file. Failures inside its try blocks are recorded on the request as Error
 * instead of reaching the caller, but a failure while listing entities happens before those blocks
 * and does reach the caller.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;


namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// The Motor inherited from BaseBD is the base connection; it is used only to look up each
    /// entity's connection data, while the export queries run on the engines that Conexion builds.
    /// </summary>
    public class ArchivoActualizaconDatosPrc : BaseBD, IArchivoFM
    {
        /// <summary>
        /// This is a field so the finally block in Ejecutar can see the connection of the last
        /// entity opened; it is reassigned for each entity.
        /// </summary>
        IDbConnection _connection;
        HerramientasReportes _herramientasReportes;
        PeticionBD _peticionBD;
        long _codPeticion;
        /// <summary>
        /// When true, the header line and each data line pass through
        /// ReemplazarCaracteresEspeciales before being written.
        /// </summary>
        bool _cterEspeciales;
        bool _archivoBase;
        /// <summary>
        /// Zero means every entity returned by ListCodEntidades; any other value limits the export
        /// to that one entity.
        /// </summary>
        decimal _codEntidad;
        DateTime _fechaIni;
        DateTime _fechaFin;
        MultiEntidadBD _multiEntidadBD;

        /// <summary>
        /// Inicaliza el arvhivo de actualizacion de datos
        /// </summary>
        /// <param name="motor">Conexion</param>
        public ArchivoActualizaconDatosPrc(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _multiEntidadBD = new MultiEntidadBD(Motor);
        }

        /// <summary>
        /// Parameters are read by position: 0 is the entity code, 1 the start date and 2 the end
        /// date. They are cast directly, so they must already hold a decimal and DateTime values.
        /// The request is set to Proceso before they are read.
        /// </summary>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _fechaIni = (DateTime)parametros.ValorParametro(1);
            _fechaFin = (DateTime)parametros.ValorParametro(2);
        }

        /// <summary>
        /// The argument is ignored; this only runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o) => Ejecutar();

        public void Ejecutar()
        {
            string nombreArchivo = "ArchivoTest";
            string extArchivo = "ArchivoTest";
            // Fields are joined with no quoting. For example, the values 12, ANA and 3 become the
            // line "12;ANA;3".
            string separador = ";";
            StringBuilder linea = new StringBuilder();
            // This counts data rows across all entities. It is never reset per entity, so the
            // progress message is updated at rows 100, 200 and so on of the whole export.
            int fila = 0;
            Motor motorEmpleador;
            List<decimal> entidades;
            if (_codEntidad == 0)
            {
                entidades = _multiEntidadBD.ListCodEntidades();
            }
            else
            {
                entidades = new List<decimal> { _codEntidad };
            }

            try
            {
                try
                {
                    _herramientasReportes.inicializarGeneracionArchivo(nombreArchivo, extArchivo, _archivoBase);
                    // The header is written only once, with the column names of the first row read
                    // across all entities. If no entity returns rows, the file has no header.
                    int valorestituloscolumna = 0;
                    foreach (var item in entidades)
                    {
                        motorEmpleador = Conexion(item);
                        // Conexion throws on any failure, so the export stops with an error.
                        // A null engine is skipped.
                        if (motorEmpleador == null)
                        {
                            continue;
                        }
                        // Disposing at the end of the using block closes this entity's connection
                        // before the next entity is opened.
                        using (_connection = motorEmpleador.CrearConnection())
                        {
                            _connection.Open();
                            using (IDbCommand command = motorEmpleador.CrearCommand(_connection))
                            {
                                // Both bounds are inclusive. Each date literal is formatted by
                                // that entity's engine, so the SQL matches its database type.
                                command.CommandText = "Select * from ArchivoActualizaconDatos where fechaBusqueda <=  " + motorEmpleador.Sql.Fecha(_fechaFin) + " and fechaBusqueda >=  " + motorEmpleador.Sql.Fecha(_fechaIni);
                                // An error while reading one entity's rows stops the export, and
                                // the request ends in ERROR.
                                try
                                {
                                    using (IDataReader reader = command.ExecuteReader())
                                    {
                                        while (reader.Read())
                                        {
                                            fila++;
                                            if (fila % 100 == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + fila.ToString());
                                            linea.Clear();
                                            //Inserta encabezados de columnas
                                            string dato;

                                            // A new list is created for each row, so values never
                                            // carry over between lines.
                                            List<string> listItemsCol = new List<string>();
                                            if (valorestituloscolumna == 0)
                                            {
                                                List<string> listItemsFila = new List<string>();
                                                for (int i = 0; i < reader.FieldCount; i++)
                                                {
                                                    dato = reader.GetName(i).ToString();
                                                    listItemsFila.Add(dato.Trim());
                                                }
                                                valorestituloscolumna = 1;
                                                linea.Append(string.Join(separador, listItemsFila));
                                                if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                                _herramientasReportes.EscribirLinea(linea, true, false, 0);
                                                linea.Clear();
                                            }
                                            //Inserta fila de datos
                                            for (int i = 0; i < reader.FieldCount; i++)
                                            {
                                                dato = reader.GetValue(i).ToString();
                                                // A decimal is formatted with "#0", which drops the
                                                // decimal places and rounds. For example, 12.6
                                                // becomes "13". A null column gives an empty field
                                                // because DBNull converts to an empty string.
                                                if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(decimal)) dato = reader.GetDecimal(i).ToString("#0");
                                                // A date is written in the current culture's short
                                                // date form, without the time.
                                                if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(DateTime)) dato = reader.GetDateTime(i).ToShortDateString();
                                                listItemsCol.Add(dato.Trim());
                                            }

                                            linea.Append(string.Join(separador, listItemsCol));
                                            if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                            _herramientasReportes.EscribirLinea(linea, true, false, 0);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    throw;
                                }
                            }
                        }
                    }

                    // The file is closed and stored only after all entities are processed. The
                    // request ends EXITO only when every entity was read.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    // The finished file is attached to this request as type TXT, and only then is
                    // the request marked Terminado.
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT", null);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception ex)
                {
                    // Any failure in the export, including errors rethrown from the reader and
                    // from Conexion, is wrapped with this prefix. The outer ApplicationException
                    // handler then stores that message on the request.
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Earlier entities' connections were already disposed by their using blocks. This
                // covers the last connection assigned if the loop left with it open.
                if (_connection != null)
                {
                    if (_connection.State == ConnectionState.Open)
                        _connection.Close();
                }

            }
        }

        /// <summary>
        /// Trae conexion de la entidad seleccionada
        /// </summary>
        /// <param name="codEntidad">Código Entidad seleccionada -0 Todas</param>
        /// <returns></returns>
        private Motor Conexion(decimal codEntidad)
        {
            try
            {
                Motor motorInterno;
                string codCon =
                   Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", codEntidad), "").ToString();
                if (string.IsNullOrWhiteSpace(codCon))
                    throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", codEntidad));
                const string conexionstring = "<CONNECTION_KEY>";
                string usuarioConexion =
                    Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + codCon + "'", "").ToString();
                string passConexion =
                    Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + codCon + "'", "").ToString();
                // The stored password is passed through SeguridadBD.Desencriptar with the constant
                // key before it is placed in the certificate.
                passConexion = SeguridadBD.Desencriptar(passConexion, conexionstring);
                string cadenaConexion =
                    Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + codCon + "'", "").ToString();
                // TIPOBD and PROVEEDORBD are stored as integers and cast straight to their enums.
                // A non-numeric value throws.
                int tipoBdConexion = Convert.ToInt32(
                    Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + codCon + "'", "").ToString());
                int proveedorConexion = Convert.ToInt32(
                    Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + codCon + "'", "").ToString());

                Certificado ctEmpleador = new EVROLIN.HG.BD.Certificado(usuarioConexion, passConexion, cadenaConexion,
                    (EnumProveedorBD)proveedorConexion, (EnumTipoBD)tipoBdConexion, codCon, "", "", "", 1);
                motorInterno = new EVROLIN.HG.BD.Motor(ctEmpleador);
                // The new engine takes the user of the base engine's certificate instead of the
                // connection's database user.
                motorInterno.Certificado.Usuario = Motor.Certificado.Usuario;

                return motorInterno;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
