/*
 * Exports teacher affiliation details of company 1 whose first start or creation falls in a date
 * range, as a semicolon-separated text file with a header line, and reports progress on a request.
 * Inicializar records the request and reads the entity and date parameters. Ejecutar opens the
 * entity's own database using the connection stored in ENTIDAD_TH and CONEXION_TH. It runs one
 * Oracle query joining vinculación details with employee, company, city, position, contract and
 * regime tables. Through HerramientasReportes it writes the column names and then one line per
 * row, stores the file and marks the request Terminado, or Cancelado on failure.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace EvbeLio.FM.Proceso
{
    public class IXDEDORAfiliacionesArchivoV1 : BaseBD, IArchivoFM
    {
        /// <summary>
        /// Field so the finally block can close it after the using block that assigns it.
        /// </summary>
        private IDbConnection _connection = null;
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        private long _codPeticion;
        /// <summary>
        /// When true, ReemplazarCaracteresEspeciales is applied to the header and to every data
        /// line.
        /// </summary>
        private bool _cterEspeciales;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano.
        /// </summary>
        private bool _archivoBase;

        private decimal _codEntidad;
        private decimal _codNovedad;
        private decimal _codEmpleado;
        private DateTime _fechaIni;
        private DateTime _fechaFin;
        private DateTime _fechaFinCreacion;

        public IXDEDORAfiliacionesArchivoV1(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
        }

        /// <summary>
        /// Call before Ejecutar: it sets the request to Proceso and fills the fields the query
        /// reads. It has no try, so an exception here propagates to the caller.
        /// </summary>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            //Datos Generales del Informe por Parámetros.
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            //PARAMETROS
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _codEmpleado = (decimal)parametros.ValorParametro(2);
            _fechaIni = (DateTime)parametros.ValorParametro(3);
            _fechaFin = (DateTime)parametros.ValorParametro(4);
        }
        /// <summary>
        /// Ignores its argument and runs the parameterless export.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            string nomArchivo = "ArchivoTest";
            string archivoPlano = "ArchivoTest";
            string separador = ";";
            StringBuilder linea = new StringBuilder();
            int total = 0;

            try
            {
                #region Preparar Conexion Entidad
                Motor _motorEntidad;
                try
                {
                    // An unknown entity throws here, but the surrounding catch re-wraps it, so the
                    // cancel message gets the connection-error prefix.
                    string _codConexion = Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", _codEntidad), "").ToString();
                    if (string.IsNullOrWhiteSpace(_codConexion))
                        throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", _codEntidad));
                    string _codSeguridadBD = "CODIGO_SEGURIDAD_PLACEHOLDER";
                    // Quotes in the connection code are doubled so it stays one literal; each
                    // CONEXION_TH column is fetched by a separate query.
                    string _usuarioBD = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString();
                    string _clave = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString();
                    _clave = SeguridadBD.Desencriptar(_clave, _codSeguridadBD);
                    string _conexionBD = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString();
                    // An empty or non-numeric TIPOBD or PROVEEDORBD makes Convert.ToInt32 throw,
                    // and that is reported as a connection error.
                    EnumTipoBD _tipoBD = (EnumTipoBD)Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString());
                    EnumProveedorBD _tipoprueba = (EnumProveedorBD)Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString());
                    Certificado _certificado = new Certificado(_usuarioBD, _clave, _conexionBD, _tipoprueba, _tipoBD, _codConexion, String.Empty, String.Empty, String.Empty, 1);

                    _motorEntidad = new Motor(_certificado);
                    // Carries the caller's user onto the entity engine.
                    _motorEntidad.Certificado.Usuario = Motor.Certificado.Usuario;
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }
                #endregion
                // Closed again in finally if it is still open.
                using (_connection = _motorEntidad.CrearConnection())
                {
                    _connection.Open();

                    _herramientasReportes.inicializarGeneracionArchivo(nomArchivo, archivoPlano, _archivoBase);

                    using (IDbCommand cmd = _motorEntidad.CrearCommand(_connection))
                    {
                        // Oracle syntax throughout (substr with a negative start, TO_DATE,
                        // VARCHAR2 casts). The quoted aliases become the text of the header line.
                        StringBuilder query = new StringBuilder("Select ");
                        query.Append(" EP.CODEMPRESA AS \"cod Entidad\", ");
                        query.Append("EP.EMPRESA AS \"SECRETARÍA\",");
                        query.Append(" CEP.CODDEPARTAMENTO AS \"Cod Depart Labora\", ");
                        query.Append(" dpe.DEPARTAMENTO AS \"Departamento Labora\", ");
                        // A negative start makes substr return the last three characters, so a
                        // city code '05001' yields '001'.
                        query.Append(" substr(cep.CodCiudad,-3) AS \"Cod Ciudad Labora\", ");
                        query.Append(" CEP.CIUDAD AS \"Ciudad Labora\",");
                        query.Append(" tp.TIPODOCUMENTO AS \"TIPO DE DOCUMENTO\",");
                        query.Append(" e.NumDocumento AS \"NÚMERO DE DOCUMENTO\", ");
                        query.Append(" e.Apellido1 AS \"PRIMER APELLIDO\",");
                        query.Append(" e.Apellido2 AS \"SEGUNDO APELLIDO\",");
                        query.Append(" e.Nombre1 AS \"PRIMER NOMBRE\", ");
                        query.Append(" e.Nombre2 AS \"SEGUNDO NOMBRE\",");
                        query.Append(" nt.NIVELCONTRATACION AS \"NIVEL DE CONTRATACIÓN\" ,");
                        query.Append(" vd.CodCargoEmpresa AS \"CÓDIGO CARGO\",");
                        query.Append(" ce.CARGOEMPRESA AS CARGO,");
                        query.Append(" vd.Grado AS \"GRADO\",");
                        query.Append(" e.FechaNacimiento AS \"FECHA DE NACIMIENTO\",");
                        query.Append(" e.Sexo,");
                        query.Append(" ECV.ESTADOCIVIL AS \"ESTADO CIVIL\",");
                        query.Append(" v.NombramientoNumero AS \"ACTO ADMINISTRATIVO DE NOMBRAMIENTO\", ");
                        query.Append(" v.NombramientoFecha AS \"FECHA ACTO ADMINISTRATIVO\", ");
                        query.Append(" v.PosesionFecha AS \"FECHA DE POSESIÓN\", ");
                        query.Append(" vtp.VINCULACIONTIPO AS \"TIPO DE VINCULACIÓN\",");
                        query.Append(" d.CesantiasPagadas AS \"CESANTÍAS PAGADAS\", ");
                        query.Append(" R.DESCRIPCION  AS \"RÉGIMEN DE CESANTÍAS SE\", ");
                        query.Append(" rc.REGIMENCESANTIASFG AS \"RÉGIMEN DE CESANTÍAS GALBEDEX\",");
                        query.Append(" rph.REGIMENPENSIONES AS \"RÉGIMEN DE PENSIÓN SE\", ");
                        query.Append(" rpf.REGIMENPENSIONES AS \"RÉGIMEN DE PENSIÓN GALBEDEX\",");
                        query.Append(" d.ConPasivo AS \"CON PASIVO SE\", ");
                        query.Append(" d.CONPASIVOFMG AS \"CON PASIVO GALBEDEX\" ");
                        // The comma-listed tables are joined by the equality conditions in the
                        // WHERE clause. The ANSI joins below attach only to Vinculacion_TPP v, the
                        // last entry of that list.
                        query.Append(" From");
                        query.Append(" VinculacionDet_TPP vd,");
                        query.Append(" Empresa_TPP ep,");
                        query.Append(" CargoEmpresa_TPP ce,");
                        query.Append(" Cargo_TPP c,");
                        query.Append(" Ciudad_TH cep,");
                        query.Append(" Ciudad_TH cvd,");
                        query.Append(" Empleado_TPP e,");
                        query.Append(" DEPARTAMENTO_TH dpe,");
                        query.Append(" tipodocumento_TPP tp,");
                        query.Append(" nivelcontratacion_tpp nt,");
                        query.Append(" VINCULACIONTIPO_TPP vtp,");
                        query.Append(" ESTADOCIVIL_TPP ecv,");
                        query.Append(" Vinculacion_TPP v");
                        // Docente_TPP is left-joined, but the inner joins after it compare d's
                        // columns. A vinculación with no Docente_TPP row, or with a cesantía or
                        // pension code missing from its table, is dropped; only the rph join keeps
                        // rows without a match.
                        query.Append(" LEFT JOIN Docente_TPP d ON d.NumVinculacion = v.NumVinculacion ");
                        query.Append(" INNER JOIN  REGIMENCESANTIA_TPP r ON r.CODREGIMENCESANTIA =d.CODREGIMENCESANTIA     ");
                        query.Append(" INNER JOIN  REGIMENPENSIONES_TPP rpf ON rpf.CODREGIMENPENSIONES =d.REGIMENPENSIONES   ");
                        query.Append(" LEFT  JOIN  REGIMENPENSIONES_TPP rph ON rph.CODREGIMENPENSIONES =d.CODREGIMENPENSION ");
                        query.Append(" INNER JOIN  REGIMENCESANTIASFG_TPP rc ON d.CODREGIMENCESANTIASFG = rc.CODREGIMENCESANTIASFG  ");
                        query.Append(" Where");
                        query.Append(" v.NumVinculacion=vd.NumVinculacion and ");
                        query.Append(" cep.CODDEPARTAMENTO  = dpe.CODDEPARTAMENTO AND ");
                        query.Append(" tp.CODTIPODOCUMENTO = e.CODTIPODOCUMENTO AND ");
                        query.Append(" nt.CODNIVELCONTRATACION = vd.CodNivelContratacion AND  ");
                        query.Append(" vtp.CODVINCULACIONTIPO = vd.CodVinculacionTipo AND  ");
                        query.Append(" ecv.CODESTADOCIVIL = e.CODESTADOCIVIL  ");
                        query.Append(" And e.CodEmpleado=v.CodEmpleado");
                        query.Append(" And ce.CodCargoEmpresa=vd.CodCargoEmpresa");
                        // Cargo_TPP c and Ciudad_TH cvd add no columns but still restrict rows to
                        // details whose position and work-location city exist.
                        query.Append(" And c.CodCargo=ce.CodCargo");
                        query.Append(" And cep.CodCiudad=ep.CodCiudad");
                        query.Append(" And cvd.CodCiudad=vd.CodCiudadUbicacionLaboral");
                        // Only company code 1 is exported; the entity parameter selects the
                        // database, not the company.
                        query.Append(" And ep.CodEmpresa=1");
                        // Continuidad 'N' always passes, and 'S' passes only when the continuity
                        // motive has an alias under 'CONTPRO'. Any other value, null included, is
                        // excluded.
                        query.Append(" And ((v.Continuidad = 'N') OR (v.Continuidad = 'S'");
                        query.Append(" AND AliasNumero_FRH('CONTPRO', CAST(v.CodContinuidadMotivo AS VARCHAR2(2))) IS NOT NULL))");
                        // Contract level and vinculación type must each have an alias in their
                        // AliasNumero_FRH group, or the row is excluded.
                        query.Append(" AND  AliasNumero_FRH('IXDEDOR_HNICO', CAST(vd.CodNivelContratacion AS VARCHAR2(3))) IS NOT NULL");
                        query.Append(" AND  AliasNumero_FRH('IXDEDOR_HVITI', CAST(vd.CodVinculacionTipo AS VARCHAR2(1))) IS NOT NULL");
                        //para identificar solo los que son docententes
                        query.Append(" AND  AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1'");

                        // These three filters match the subquery's, so the outer detail is itself
                        // one of the rows the MIN is taken over.
                        query.Append(" AND vd.FechaIni IS NOT null");

                        query.Append(" and vd.TipoReg IN (1,2)");

                        query.Append(" AND (vd.Origen NOT IN (6) OR vd.Origen IS NULL)");

                        // Keeps only details that start on the vinculación's earliest qualifying
                        // start date; several details sharing that date all pass. The Origen IS
                        // NULL branch matters because NOT IN on a null Origen is unknown and would
                        // drop the row.
                        query.Append(" AND vd.FechaIni = (");
                        query.Append("  SELECT MIN(vde.FechaIni) FROM VinculacionDet_TPP vde");
                        query.Append("  WHERE");
                        query.Append("  vde.NumVinculacion = vd.NumVinculacion");
                        query.Append("  AND vde.FechaIni IS NOT null");
                        query.Append("  AND vde.TipoReg IN (1,2)");
                        query.Append("  AND (vde.Origen NOT IN (6) or vde.Origen is null)");
                        query.Append(" )");
                        query.Append(" AND (");
                        // A detail passes if its start date lies in the inclusive range, or if it
                        // started before the range and was created inside it. The dates are
                        // spliced in as 'yyyy-MM-dd' text that TO_DATE converts to midnight of
                        // that day.
                        query.Append("  (vd.FechaIni BETWEEN TO_DATE ('" + _fechaIni.ToString("yyyy-MM-dd") + "', 'yyyy-mm-dd')  And TO_DATE ('" + _fechaFin.ToString("yyyy-MM-dd") + "', 'yyyy-mm-dd') )");
                        query.Append("  OR (vd.FechaIni < TO_DATE ('" + _fechaIni.ToString("yyyy-MM-dd") + "', 'yyyy-mm-dd') AND vd.FechaCreacion BETWEEN TO_DATE ('" + _fechaIni.ToString("yyyy-MM-dd") + "', 'yyyy-mm-dd') And TO_DATE ('" + _fechaFin.ToString("yyyy-MM-dd") + "', 'yyyy-mm-dd') )");
                        query.Append(" )");

                        // Only details whose codvinculacionnovedad is 1 pass.
                        query.Append("AND  vd.codvinculacionnovedad=1");

                        // Rows come out by first and second surname, then first and second given
                        // name.
                        query.Append(" Order by Apellido1,Apellido2,Nombre1,Nombre2");




                        cmd.CommandText = query.ToString();
                        // An empty result writes no header, yet the file is still finished, stored
                        // and marked Terminado.
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            // Set to 1 after the first row, so the header is written exactly once,
                            // just before the first data line.
                            int contadorEncabezado = 0;
                            while (reader.Read())
                            {
                                total++;
                                // Progress every 100th row: 250 rows give updates at 100 and 200.
                                if (total % 100 == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + total.ToString());
                                linea.Clear();

                                List<string> campos = new List<string>();
                                string columna;

                                if (contadorEncabezado == 0)
                                {
                                    // The header takes the reader's column names, which are the
                                    // SELECT aliases such as "cod Entidad"; it does not go through
                                    // GenerarNodoGuia.
                                    for (int i = 0; i < reader.FieldCount; i++)
                                    {
                                        columna = reader.GetName(i).ToString();
                                        campos.Add(columna.Trim());
                                    }
                                    linea.Append(string.Join(separador, campos));
                                    if (_cterEspeciales)
                                        linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                    _herramientasReportes.EscribirLinea(linea, true, false, 0);
                                    // Both are cleared so the first data line does not begin with
                                    // the header text.
                                    linea.Clear();
                                    campos.Clear();
                                    contadorEncabezado = 1;
                                }

                                // A null gives an empty string, and a decimal loses its decimal
                                // places ("#0" turns 1234.00 into "1234"). A date uses the current
                                // culture's short date pattern, without the time. Every value is
                                // trimmed.
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    columna = reader.GetValue(i).ToString();
                                    if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(decimal))
                                        columna = reader.GetDecimal(i).ToString("#0");
                                    if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(DateTime))
                                        columna = reader.GetDateTime(i).ToShortDateString();

                                    campos.Add(columna.Trim());
                                }
                                linea.Append(string.Join(separador, campos));
                                if (_cterEspeciales)
                                    linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);

                                // Called with the reader on the current row, before that row's
                                // line is written.
                                _herramientasReportes.GenerarNodoGuia(reader);
                                _herramientasReportes.EscribirLinea(linea, true, false, 0);

                            }
                        }
                    }

                    // Finishing comes before the file is stored as TXT for the request, and the
                    // Terminado status comes last.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT", null);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException, wrapped connection errors included, is stored by its
                // message.
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Cancelado, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception is stored with its full text, stack trace included.
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Cancelado, ex.ToString());
            }
            finally
            {
                // Only a non-null connection that is still open is closed here.
                if (_connection is object && _connection.State == ConnectionState.Open) _connection.Close();
            }
        }
    }
}
