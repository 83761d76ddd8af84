/*
 * Reads, inserts and updates rows of table ANEXO3AARCHIVO2_TPP, keyed by year, month, document
 * type and document number, and answers yes/no lookups against that table and two reference
 * tables. The constructor builds the parameterized SELECT, INSERT and UPDATE commands once, all on
 * one connection, so the public methods only bind values through Motor and run them. Insert and
 * update both re-read the row through Seleccionar, which refills the in-memory table that
 * DataSource exposes, and serialize it to JSON for the audit trail (Pista). The three lookup
 * methods share one command whose text and parameters are rebuilt on every call.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Data-access class for the Archivo2 rows; the commands, the adapter and the dataset are built
    /// once per instance and reused, so one instance keeps its state between calls.
    /// </summary>
    public class Anexo3AArchivo2BD : BaseBD
    {
        // Variables de capa
        private Anexo3AArchivoDs dsAnexo3AArchivo;
        /// <summary>
        /// The single connection on which every command of this instance is created.
        /// </summary>
        private IDbConnection cnBD;
        private IDbCommand dcSel;
        /// <summary>
        /// Shared by ExisteRegistro, ValidarDane and ValidarCodigoDenominacion, each of which
        /// clears its parameters and replaces its text before use, so their calls must not overlap
        /// on one instance.
        /// </summary>
        private IDbCommand dcSelOtros;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        /// <summary>
        /// Built on dcSel, so whatever key values were last bound to dcSel decide which rows a fill
        /// loads.
        /// </summary>
        private IDbDataAdapter daDatos;

        // Para Pista
        private string sValorAnterior;
        private string sDescPista;

        /// <summary>
        /// Creates every command on cnBD and writes its SQL once; parameter placeholders come from
        /// Motor.CrearParam, and values are bound later by name through Motor.ValorParam.
        /// </summary>
        public Anexo3AArchivo2BD(Motor motor) : base(motor)
        {
            dsAnexo3AArchivo = new Anexo3AArchivoDs();
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            dcSelOtros = Motor.CrearCommand(cnBD);
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            // The adapter is tied to dcSel here, which is why Seleccionar only has to set dcSel's
            // parameters before loading.
            daDatos = Motor.CrearDataAdapter(dcSel);

            // The column list matches the INSERT column list, so the table filled after an insert
            // or update holds every value that was written.
            dcSel.CommandText = "SELECT " + 
                                "anio, mes, tipoDocumento, numeroDocumento, codEsquema, fechaNacimiento, primerApellido, " + 
                                "segundoApellido, primerNombre, segundoNombre, genero, telefonoCelular, telefonoFijo, email, " + 
                                "direccionResidencia, daneMunicipioResidencia, estadoCivil, discapacidad, fechaVinculacion, " + 
                                "fuenteRecursos, tipoVinculacion, carreraAdministrativa, tiempoAsignado, ubicacion, nivelCentralCargo, " + 
                                "daneEstablecimientoEducativo, nivelJerarquico, codigoDenominacion, grado, novedadAdministrativa, " + 
                                "cedulaReemplazo, basico " + 
                            "FROM ANEXO3AARCHIVO2_TPP " +
                            "WHERE anio = " + Motor.CrearParam(dcSel, "ANIO") +
                            " AND mes = " + Motor.CrearParam(dcSel, "MES") +
                            " AND tipoDocumento = " + Motor.CrearParam(dcSel, "TIPODOCUMENTO") +
                            " AND numeroDocumento = " + Motor.CrearParam(dcSel, "NUMERODOCUMENTO");

            // The 32 placeholders follow the same order as the valores array documented on
            // Insertar; index 0 is ANIO and index 31 is BASICO.
            dcIns.CommandText = "INSERT INTO ANEXO3AARCHIVO2_TPP(" +
                                "anio, mes, tipoDocumento, numeroDocumento, codEsquema, fechaNacimiento, primerApellido, " + 
                                "segundoApellido, primerNombre, segundoNombre, genero, telefonoCelular, telefonoFijo, email, " + 
                                "direccionResidencia, daneMunicipioResidencia, estadoCivil, discapacidad, fechaVinculacion, " + 
                                "fuenteRecursos, tipoVinculacion, carreraAdministrativa, tiempoAsignado, ubicacion, nivelCentralCargo, " + 
                                "daneEstablecimientoEducativo, nivelJerarquico, codigoDenominacion, grado, novedadAdministrativa, " + 
                                "cedulaReemplazo, basico" + 
                            ") VALUES (" +
                                Motor.CrearParam(dcIns, "ANIO") + ", " + Motor.CrearParam(dcIns, "MES") + ", " + Motor.CrearParam(dcIns, "TIPODOCUMENTO") + ", " + Motor.CrearParam(dcIns, "NUMERODOCUMENTO") + ", " + Motor.CrearParam(dcIns, "CODESQUEMA") + ", " + Motor.CrearParam(dcIns, "FECHANACIMIENTO") + ", " + Motor.CrearParam(dcIns, "PRIMERAPELLIDO") + ", " +
                                Motor.CrearParam(dcIns, "SEGUNDOAPELLIDO") + ", " + Motor.CrearParam(dcIns, "PRIMERNOMBRE") + ", " + Motor.CrearParam(dcIns, "SEGUNDONOMBRE") + ", " + Motor.CrearParam(dcIns, "GENERO") + ", " + Motor.CrearParam(dcIns, "TELEFONOCELULAR") + ", " + Motor.CrearParam(dcIns, "TELEFONOFIJO") + ", " + Motor.CrearParam(dcIns, "EMAIL") + ", " +
                                Motor.CrearParam(dcIns, "DIRECCIONRESIDENCIA") + ", " + Motor.CrearParam(dcIns, "DANEMUNICIPIORESIDENCIA") + ", " + Motor.CrearParam(dcIns, "ESTADOCIVIL") + ", " + Motor.CrearParam(dcIns, "DISCAPACIDAD") + ", " + Motor.CrearParam(dcIns, "FECHAVINCULACION") + ", " + Motor.CrearParam(dcIns, "FUENTERECURSOS") + ", " +
                                Motor.CrearParam(dcIns, "TIPOVINCULACION") + ", " + Motor.CrearParam(dcIns, "CARRERAADMINISTRATIVA") + ", " + Motor.CrearParam(dcIns, "TIEMPOASIGNADO") + ", " + Motor.CrearParam(dcIns, "UBICACION") + ", " + Motor.CrearParam(dcIns, "NIVELCENTRALCARGO") + ", " +
                                Motor.CrearParam(dcIns, "DANEESTABLECIMIENTOEDUCATIVO") + ", " + Motor.CrearParam(dcIns, "NIVELJERARQUICO") + ", " + Motor.CrearParam(dcIns, "CODIGODENOMINACION") + ", " + Motor.CrearParam(dcIns, "GRADO") + ", " + Motor.CrearParam(dcIns, "NOVEDADADMINISTRATIVA") + ", " +
                                Motor.CrearParam(dcIns, "CEDULAREEMPLAZO") + ", " + Motor.CrearParam(dcIns, "BASICO") + 
                            ")";

            // Updates every non-key column; the four key columns appear only in the WHERE clause,
            // so the key of an existing row can't be changed this way. If no row matches the key,
            // the statement affects nothing.
            dcUpd.CommandText = "UPDATE ANEXO3AARCHIVO2_TPP SET " +
                                "codEsquema = " + Motor.CrearParam(dcUpd, "CODESQUEMA") + ", " +
                                "fechaNacimiento = " + Motor.CrearParam(dcUpd, "FECHANACIMIENTO") + ", " +
                                "primerApellido = " + Motor.CrearParam(dcUpd, "PRIMERAPELLIDO") + ", " +
                                "segundoApellido = " + Motor.CrearParam(dcUpd, "SEGUNDOAPELLIDO") + ", " +
                                "primerNombre = " + Motor.CrearParam(dcUpd, "PRIMERNOMBRE") + ", " +
                                "segundoNombre = " + Motor.CrearParam(dcUpd, "SEGUNDONOMBRE") + ", " +
                                "genero = " + Motor.CrearParam(dcUpd, "GENERO") + ", " +
                                "telefonoCelular = " + Motor.CrearParam(dcUpd, "TELEFONOCELULAR") + ", " +
                                "telefonoFijo = " + Motor.CrearParam(dcUpd, "TELEFONOFIJO") + ", " +
                                "email = " + Motor.CrearParam(dcUpd, "EMAIL") + ", " +
                                "direccionResidencia = " + Motor.CrearParam(dcUpd, "DIRECCIONRESIDENCIA") + ", " +
                                "daneMunicipioResidencia = " + Motor.CrearParam(dcUpd, "DANEMUNICIPIORESIDENCIA") + ", " +
                                "estadoCivil = " + Motor.CrearParam(dcUpd, "ESTADOCIVIL") + ", " +
                                "discapacidad = " + Motor.CrearParam(dcUpd, "DISCAPACIDAD") + ", " +
                                "fechaVinculacion = " + Motor.CrearParam(dcUpd, "FECHAVINCULACION") + ", " +
                                "fuenteRecursos = " + Motor.CrearParam(dcUpd, "FUENTERECURSOS") + ", " +
                                "tipoVinculacion = " + Motor.CrearParam(dcUpd, "TIPOVINCULACION") + ", " +
                                "carreraAdministrativa = " + Motor.CrearParam(dcUpd, "CARRERAADMINISTRATIVA") + ", " +
                                "tiempoAsignado = " + Motor.CrearParam(dcUpd, "TIEMPOASIGNADO") + ", " +
                                "ubicacion = " + Motor.CrearParam(dcUpd, "UBICACION") + ", " +
                                "nivelCentralCargo = " + Motor.CrearParam(dcUpd, "NIVELCENTRALCARGO") + ", " +
                                "daneEstablecimientoEducativo = " + Motor.CrearParam(dcUpd, "DANEESTABLECIMIENTOEDUCATIVO") + ", " +
                                "nivelJerarquico = " + Motor.CrearParam(dcUpd, "NIVELJERARQUICO") + ", " +
                                "codigoDenominacion = " + Motor.CrearParam(dcUpd, "CODIGODENOMINACION") + ", " +
                                "grado = " + Motor.CrearParam(dcUpd, "GRADO") + ", " +
                                "novedadAdministrativa = " + Motor.CrearParam(dcUpd, "NOVEDADADMINISTRATIVA") + ", " +
                                "cedulaReemplazo = " + Motor.CrearParam(dcUpd, "CEDULAREEMPLAZO") + ", " +
                                "basico = " + Motor.CrearParam(dcUpd, "BASICO") +
                            " WHERE anio = " + Motor.CrearParam(dcUpd, "ANIO") + 
                            " AND mes = " + Motor.CrearParam(dcUpd, "MES") +
                            " AND tipoDocumento = " + Motor.CrearParam(dcUpd, "TIPODOCUMENTO") +
                            " AND numeroDocumento = " + Motor.CrearParam(dcUpd, "NUMERODOCUMENTO");
        }

        /// <summary>
        /// Loads the row matching the four-part key into the "Archivo2" table; a key with no match
        /// leaves that table without the row, and a later DataSource read reflects that.
        /// </summary>
        public void Seleccionar(decimal anio, string mes, decimal tipoDocumento, decimal numeroDocumento)
        {
            Motor.ValorParam(dcSel, "ANIO", anio);
            Motor.ValorParam(dcSel, "MES", mes);
            Motor.ValorParam(dcSel, "TIPODOCUMENTO", tipoDocumento);
            Motor.ValorParam(dcSel, "NUMERODOCUMENTO", numeroDocumento);

            // The last argument names the dataset table to fill, the same name that DataSource and
            // the audit calls read.
            Motor.CargarDatos(dsAnexo3AArchivo, daDatos, "Archivo2");
        }

        /// <summary>
        /// Inserta un registro en la base de datos
        /// </summary>
        /// <param name="valores">
        /// anio
        /// mes
        /// tipoDocumento
        /// numeroDocumento
        /// codEsquema
        /// fechaNacimiento
        /// primerApellido
        /// segundoApellido
        /// primerNombre
        /// segundoNombre
        /// genero
        /// telefonoCelular
        /// telefonoFijo
        /// email
        /// direccionResidencia
        /// daneMunicipioResidencia
        /// estadoCivil
        /// discapacidad
        /// fechaVinculacion
        /// fuenteRecursos
        /// tipoVinculacion
        /// carreraAdministrativa
        /// tiempoAsignado
        /// ubicacion
        /// nivelCentralCargo
        /// daneEstablecimientoEducativo
        /// nivelJerarquico
        /// codigoDenominacion
        /// grado
        /// novedadAdministrativa
        /// cedulaReemplazo
        /// basico
        /// </param>
        /// <param name="validarSeguridad">Indica si debe validar o no los permisos del usuario</param>
        public void Insertar(object[] valores, bool validarSeguridad)
        {
            // When validarSeguridad is false the permission check is skipped entirely; "I" is the
            // insert action code for this permission entry.
            if (validarSeguridad) Motor.Seguridad.Permiso("Anexo3AArchivo2", "I");

            // Values are bound by position, so valores must hold at least 32 elements in the
            // documented order, or indexing throws before anything is written.
            Motor.ValorParam(dcIns, "ANIO", valores[0]);
            Motor.ValorParam(dcIns, "MES", valores[1]);
            Motor.ValorParam(dcIns, "TIPODOCUMENTO", valores[2]);
            Motor.ValorParam(dcIns, "NUMERODOCUMENTO", valores[3]);
            Motor.ValorParam(dcIns, "CODESQUEMA", valores[4]);
            Motor.ValorParam(dcIns, "FECHANACIMIENTO", valores[5]);
            Motor.ValorParam(dcIns, "PRIMERAPELLIDO", valores[6]);
            Motor.ValorParam(dcIns, "SEGUNDOAPELLIDO", valores[7]);
            Motor.ValorParam(dcIns, "PRIMERNOMBRE", valores[8]);
            Motor.ValorParam(dcIns, "SEGUNDONOMBRE", valores[9]);
            Motor.ValorParam(dcIns, "GENERO", valores[10]);
            Motor.ValorParam(dcIns, "TELEFONOCELULAR", valores[11]);
            Motor.ValorParam(dcIns, "TELEFONOFIJO", valores[12]);
            Motor.ValorParam(dcIns, "EMAIL", valores[13]);
            Motor.ValorParam(dcIns, "DIRECCIONRESIDENCIA", valores[14]);
            Motor.ValorParam(dcIns, "DANEMUNICIPIORESIDENCIA", valores[15]);
            Motor.ValorParam(dcIns, "ESTADOCIVIL", valores[16]);
            Motor.ValorParam(dcIns, "DISCAPACIDAD", valores[17]);
            Motor.ValorParam(dcIns, "FECHAVINCULACION", valores[18]);
            Motor.ValorParam(dcIns, "FUENTERECURSOS", valores[19]);
            Motor.ValorParam(dcIns, "TIPOVINCULACION", valores[20]);
            Motor.ValorParam(dcIns, "CARRERAADMINISTRATIVA", valores[21]);
            Motor.ValorParam(dcIns, "TIEMPOASIGNADO", valores[22]);
            Motor.ValorParam(dcIns, "UBICACION", valores[23]);
            Motor.ValorParam(dcIns, "NIVELCENTRALCARGO", valores[24]);
            Motor.ValorParam(dcIns, "DANEESTABLECIMIENTOEDUCATIVO", valores[25]);
            Motor.ValorParam(dcIns, "NIVELJERARQUICO", valores[26]);
            Motor.ValorParam(dcIns, "CODIGODENOMINACION", valores[27]);
            Motor.ValorParam(dcIns, "GRADO", valores[28]);
            Motor.ValorParam(dcIns, "NOVEDADADMINISTRATIVA", valores[29]);
            Motor.ValorParam(dcIns, "CEDULAREEMPLAZO", valores[30]);
            Motor.ValorParam(dcIns, "BASICO", valores[31]);

            // The row is written before any audit data is gathered, so a failure here leaves no
            // audit entry.
            Motor.EjecutarNoQuery(dcIns);

            // Re-reads the new row so the audit records what the database holds. Convert.ToDecimal
            // accepts any convertible key value here, for example an int 2024 becomes 2024m.
            Seleccionar(Convert.ToDecimal(valores[0]), Convert.ToString(valores[1]), Convert.ToDecimal(valores[2]), Convert.ToDecimal(valores[3]));
            // This local variable shadows the sDescPista field, so the field is not changed by an
            // insert.
            string sDescPista = Motor.Auditoria.SerializarJson(dsAnexo3AArchivo.Tables["Archivo2"]);
            Motor.Auditoria.Pista("CL", "Anexo3AArchivo2", "I", sDescPista);
        }

        /// <summary>
        /// Actualiza un registro en la base de datos
        /// </summary>
        /// <param name="valores">
        /// anio
        /// mes
        /// tipoDocumento
        /// numeroDocumento
        /// codEsquema
        /// fechaNacimiento
        /// primerApellido
        /// segundoApellido
        /// primerNombre
        /// segundoNombre
        /// genero
        /// telefonoCelular
        /// telefonoFijo
        /// email
        /// direccionResidencia
        /// daneMunicipioResidencia
        /// estadoCivil
        /// discapacidad
        /// fechaVinculacion
        /// fuenteRecursos
        /// tipoVinculacion
        /// carreraAdministrativa
        /// tiempoAsignado
        /// ubicacion
        /// nivelCentralCargo
        /// daneEstablecimientoEducativo
        /// nivelJerarquico
        /// codigoDenominacion
        /// grado
        /// novedadAdministrativa
        /// cedulaReemplazo
        /// basico
        /// </param>
        /// <param name="validarSeguridad">Indica si debe validar o no los permisos del usuario</param>
        public void Actualizar(object[] valores, bool validarSeguridad)
        {
            // "U" is the update action code; as in Insertar, the check runs only when
            // validarSeguridad is true.
            if(validarSeguridad) Motor.Seguridad.Permiso("Anexo3AArchivo2", "U");

            // Binding to dcUpd first is harmless to the snapshot that follows, because Seleccionar
            // reads through dcSel, a separate command.
            Motor.ValorParam(dcUpd, "ANIO", valores[0]);
            Motor.ValorParam(dcUpd, "MES", valores[1]);
            Motor.ValorParam(dcUpd, "TIPODOCUMENTO", valores[2]);
            Motor.ValorParam(dcUpd, "NUMERODOCUMENTO", valores[3]);
            Motor.ValorParam(dcUpd, "CODESQUEMA", valores[4]);
            Motor.ValorParam(dcUpd, "FECHANACIMIENTO", valores[5]);
            Motor.ValorParam(dcUpd, "PRIMERAPELLIDO", valores[6]);
            Motor.ValorParam(dcUpd, "SEGUNDOAPELLIDO", valores[7]);
            Motor.ValorParam(dcUpd, "PRIMERNOMBRE", valores[8]);
            Motor.ValorParam(dcUpd, "SEGUNDONOMBRE", valores[9]);
            Motor.ValorParam(dcUpd, "GENERO", valores[10]);
            Motor.ValorParam(dcUpd, "TELEFONOCELULAR", valores[11]);
            Motor.ValorParam(dcUpd, "TELEFONOFIJO", valores[12]);
            Motor.ValorParam(dcUpd, "EMAIL", valores[13]);
            Motor.ValorParam(dcUpd, "DIRECCIONRESIDENCIA", valores[14]);
            Motor.ValorParam(dcUpd, "DANEMUNICIPIORESIDENCIA", valores[15]);
            Motor.ValorParam(dcUpd, "ESTADOCIVIL", valores[16]);
            Motor.ValorParam(dcUpd, "DISCAPACIDAD", valores[17]);
            Motor.ValorParam(dcUpd, "FECHAVINCULACION", valores[18]);
            Motor.ValorParam(dcUpd, "FUENTERECURSOS", valores[19]);
            Motor.ValorParam(dcUpd, "TIPOVINCULACION", valores[20]);
            Motor.ValorParam(dcUpd, "CARRERAADMINISTRATIVA", valores[21]);
            Motor.ValorParam(dcUpd, "TIEMPOASIGNADO", valores[22]);
            Motor.ValorParam(dcUpd, "UBICACION", valores[23]);
            Motor.ValorParam(dcUpd, "NIVELCENTRALCARGO", valores[24]);
            Motor.ValorParam(dcUpd, "DANEESTABLECIMIENTOEDUCATIVO", valores[25]);
            Motor.ValorParam(dcUpd, "NIVELJERARQUICO", valores[26]);
            Motor.ValorParam(dcUpd, "CODIGODENOMINACION", valores[27]);
            Motor.ValorParam(dcUpd, "GRADO", valores[28]);
            Motor.ValorParam(dcUpd, "NOVEDADADMINISTRATIVA", valores[29]);
            Motor.ValorParam(dcUpd, "CEDULAREEMPLAZO", valores[30]);
            Motor.ValorParam(dcUpd, "BASICO", valores[31]);

            // This snapshot must be taken before EjecutarNoQuery to capture the previous values.
            // The unboxing casts require valores[0], [2] and [3] to be boxed decimals (an int
            // there throws InvalidCastException), unlike Insertar, which converts them.
            Seleccionar((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3]);
            // DataSource is the same "Archivo2" table that Seleccionar just refilled.
            sValorAnterior = Motor.Auditoria.SerializarJson(DataSource);

            // Runs the UPDATE bound above; between the two snapshots this is the only write.
            Motor.EjecutarNoQuery(dcUpd);

            // Re-reading after the write gives the new values, so the audit pairs after
            // (sDescPista) with before (sValorAnterior).
            Seleccionar((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3]);
            sDescPista = Motor.Auditoria.SerializarJson(DataSource);
            // The fifth argument carries the previous state; Insertar passes no previous value.
            Motor.Auditoria.Pista("CL", "Anexo3AArchivo2", "U", sDescPista, sValorAnterior);
        }

        /// <summary>
        /// Reports whether a row with this four-part key exists, using the shared dcSelOtros
        /// command instead of loading the row into the dataset.
        /// </summary>
        public bool ExisteRegistro(decimal anio, string mes, decimal tipoDocumento, decimal numeroDocumento)
        {
            // Clearing is required because the other lookup methods leave their own parameters on
            // this shared command.
            dcSelOtros.Parameters.Clear();

            dcSelOtros.CommandText = "SELECT 1 " +
                                    "FROM ANEXO3AARCHIVO2_TPP " +
                                    "WHERE anio = " + Motor.CrearParam(dcSelOtros, "Anio", anio) +
                                    " AND mes = " + Motor.CrearParam(dcSelOtros, "Mes", mes) +
                                    " AND tipoDocumento = " + Motor.CrearParam(dcSelOtros, "TipoDocumento", tipoDocumento) +
                                    " AND numeroDocumento = " + Motor.CrearParam(dcSelOtros, "numerodocumento", numeroDocumento);

            // The query returns the constant 1 when a row matches, which converts to true; the 0
            // passed to LeerEscalar goes through the same conversion and yields false.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSelOtros, 0)));
        }

        /// <summary>
        /// Indica si el codAlterno (codigoDane) existe en Parse
        /// Dependencias = 1
        /// EstructurasAcademicas = 2
        /// </summary>
        public bool ValidarDane(decimal dependenciaTipo, string codAlterno)
        {
            // Removes parameters left on the shared command by an earlier lookup before new ones
            // are added.
            dcSelOtros.Parameters.Clear();

            // The type filter is a bit test: with dependenciaTipo 2 and dt.opciones 3, BitAnd
            // gives 3 & 2 = 2 and "2 = 2" matches, while opciones 1 gives 0 and is excluded. The
            // value is written into the SQL text, not bound, and the (int) cast drops any
            // fraction. Only structures with estado 'A' count.
            dcSelOtros.CommandText = "SELECT 1 " +
                                     "FROM Dependencia_TEO d " +
                                        "INNER JOIN Estructura_TEO e ON d.codestructura = e.codestructura " +
                                        "INNER JOIN DependenciaTipo_TEO dt ON d.coddependenciatipo = dt.coddependenciatipo " +
                                     "WHERE e.estado = 'A'" +
                                        string.Format(" AND {0} = {1}", dependenciaTipo, Motor.Sql.BitAnd("dt.opciones", (int)dependenciaTipo)) +
                                        " AND d.codalterno = " + Motor.CrearParam(dcSelOtros, "CodAlterno", codAlterno);

            // Same conversion as ExisteRegistro: a matching row yields 1 and true.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSelOtros, 0)));
        }

        /// <summary>
        /// Indica si el código del cargo de HUmano se encuentra en el DETALLE DE SALIDA del cruce
        /// para la columna Denominacion del área Distrital
        /// </summary>
        public bool ValidarCodigoDenominacion(string codCargo)
        {
            // Shared command, so leftover parameters from another lookup must go first.
            dcSelOtros.Parameters.Clear();

            // The alias list ANEX3A2_HDENOMI is fixed in the SQL; only codCargo is bound, and it
            // is compared against codsalida.
            dcSelOtros.CommandText = "SELECT 1 " +
                                    "FROM AliasNumeroDet_TH " +
                                    "WHERE codaliasnumero = 'ANEX3A2_HDENOMI' " +
                                    " AND codsalida = " + Motor.CrearParam(dcSelOtros, "CodCargo", codCargo);

            // Returns true only when at least one row in that alias list has codsalida equal to
            // codCargo.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSelOtros, 0)));
        }

        /// <summary>
        /// Exposes the dataset's "Archivo2" table directly, not a copy, so it shows whatever the
        /// most recent Seleccionar, Insertar or Actualizar loaded.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsAnexo3AArchivo.Tables["Archivo2"]; }
        }

        /// <summary>
        /// Releases what the constructor created; managed objects are disposed only when disposing
        /// is true, as in the standard Dispose pattern.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // This branch runs only for an explicit Dispose call, not from a finalizer.
            if (disposing)
            {
                dsAnexo3AArchivo.Dispose();
                cnBD.Dispose();
                dcSel.Dispose();
                dcSelOtros.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
            }

            // The fields are cleared on both paths, so any method called after disposal fails on a
            // null reference.
            dsAnexo3AArchivo = null;
            cnBD = null;
            dcSel = null;
            dcSelOtros = null;
            dcIns = null;
            dcUpd = null;

            // Calls the base class last, so the fields above are already released when BaseBD does
            // its own cleanup.
            base.Dispose(disposing);
        }
    }
}
