/*
 * Reads, inserts and updates rows of ANEXO3AARCHIVO1_TPP identified by year, month, document type
 * and document number, and writes an audit trail entry for each operation. The constructor creates
 * one connection and four commands on it, with named parameters placed in the SQL text; later
 * methods only fill those parameters through Motor.ValorParam before running. Seleccionar loads
 * the row for a key into the typed dataset that DataSource exposes. Insertar and Actualizar call
 * Seleccionar to reread the row, so the audit entry records what the table holds. The existence
 * checks use a separate command whose text and parameters are rebuilt on each call.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Each instance owns its connection, commands and dataset, and releases them in Dispose.
    /// Parameter values set by one call stay on the shared commands until the next call overwrites
    /// them.
    /// </summary>
    public class Anexo3AArchivo1BD : BaseBD
    {
        /// <summary>
        /// Typed dataset whose Archivo1 table receives the rows loaded by Seleccionar and is what
        /// DataSource returns.
        /// </summary>
        Anexo3AArchivoDs dsAnexo3AArchivo;
        IDbConnection cnBD;
        /// <summary>
        /// dcSel, dcIns and dcUpd keep the fixed SQL built in the constructor. ExisteRegistro and
        /// ValidarDane replace the text and parameters of dcSelOtros on every call.
        /// </summary>
        IDbCommand dcSel, dcSelOtros, dcIns, dcUpd;
        /// <summary>
        /// Adapter bound to dcSel, so filling through it runs the select with whatever key values
        /// Seleccionar last set.
        /// </summary>
        IDbDataAdapter daDatos;
        /// <summary>
        /// Serialized snapshot of the row before an update, taken in Actualizar and passed to the
        /// audit entry as the previous value.
        /// </summary>
        string sValorAnterior;
        /// <summary>
        /// Serialized row after an update, sent as the audit description by Actualizar.
        /// </summary>
        string sDescPista;

        public Anexo3AArchivo1BD(Motor motor) : base(motor)
        {
            dsAnexo3AArchivo = new Anexo3AArchivoDs();
            // Every command created below is opened on this single connection.
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            dcSelOtros = Motor.CrearCommand(cnBD);
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            // The adapter must be created from dcSel, because Seleccionar relies on it running
            // that command.
            daDatos = Motor.CrearDataAdapter(dcSel);
            #region SQLs

            // Each CrearParam call registers a named parameter on the command and returns the
            // placeholder text that is concatenated into the SQL. The names given here must match
            // the names passed to ValorParam later.
            dcSel.CommandText = "SELECT anio, mes, tipodocumento, numerodocumento, codesquema, fechanacimiento, primerapellido, segundoapellido, primernombre, segundonombre, genero, telefonocelular, telefonofijo, email, direccionresidencia, danemunicipioresidencia, estadocivil, discapacidad, fechavinculacion, ultimoniveleducativo, ubicacion, cargo, daneestablecimientoeducativo, danesede, zona, fuenterecursos, tipovinculacion, nombrecargo, novedadadministrativa, cedulareemplazo, amenazado, fechastatusamenazado, grado, sobresueldo, niveleducativoensenanza, etnoeducador, areaensenanza, areaensenanzatecnica, otraareaensenanzatecnica, basico FROM ANEXO3AARCHIVO1_TPP WHERE anio = " + Motor.CrearParam(dcSel, "ANIO") + " AND mes = " + Motor.CrearParam(dcSel, "MES") + " AND tipodocumento = " + Motor.CrearParam(dcSel, "TIPODOCUMENTO") + " AND numerodocumento = " + Motor.CrearParam(dcSel, "NUMERODOCUMENTO") + "";

            // Forty columns and forty parameters in the same order; Insertar fills them from
            // valores[0] through valores[39] in that order.
            dcIns.CommandText = "INSERT INTO ANEXO3AARCHIVO1_TPP(anio, mes, tipodocumento, numerodocumento, codesquema, fechanacimiento, primerapellido, segundoapellido, primernombre, segundonombre, genero, telefonocelular, telefonofijo, email, direccionresidencia, danemunicipioresidencia, estadocivil, discapacidad, fechavinculacion, ultimoniveleducativo, ubicacion, cargo, daneestablecimientoeducativo, danesede, zona, fuenterecursos, tipovinculacion, nombrecargo, novedadadministrativa, cedulareemplazo, amenazado, fechastatusamenazado, grado, sobresueldo, niveleducativoensenanza, etnoeducador, areaensenanza, areaensenanzatecnica, otraareaensenanzatecnica, basico) VALUES (" + Motor.CrearParam(dcIns, "ANIO") + ", " + Motor.CrearParam(dcIns, "MES") + ", " + Motor.CrearParam(dcIns, "TIPODOCUMENTO") + ", " + Motor.CrearParam(dcIns, "NUMERODOCUMENTO") + ", " + Motor.CrearParam(dcIns, "CODESQUEMA") + ", " + Motor.CrearParam(dcIns, "FECHANACIMIENTO") + ", " + Motor.CrearParam(dcIns, "PRIMERAPELLIDO") + ", " + Motor.CrearParam(dcIns, "SEGUNDOAPELLIDO") + ", " + Motor.CrearParam(dcIns, "PRIMERNOMBRE") + ", " + Motor.CrearParam(dcIns, "SEGUNDONOMBRE") + ", " + Motor.CrearParam(dcIns, "GENERO") + ", " + Motor.CrearParam(dcIns, "TELEFONOCELULAR") + ", " + Motor.CrearParam(dcIns, "TELEFONOFIJO") + ", " + Motor.CrearParam(dcIns, "EMAIL") + ", " + Motor.CrearParam(dcIns, "DIRECCIONRESIDENCIA") + ", " + Motor.CrearParam(dcIns, "DANEMUNICIPIORESIDENCIA") + ", " + Motor.CrearParam(dcIns, "ESTADOCIVIL") + ", " + Motor.CrearParam(dcIns, "DISCAPACIDAD") + ", " + Motor.CrearParam(dcIns, "FECHAVINCULACION") + ", " + Motor.CrearParam(dcIns, "ULTIMONIVELEDUCATIVO") + ", " + Motor.CrearParam(dcIns, "UBICACION") + ", " + Motor.CrearParam(dcIns, "CARGO") + ", " + Motor.CrearParam(dcIns, "DANEESTABLECIMIENTOEDUCATIVO") + ", " + Motor.CrearParam(dcIns, "DANESEDE") + ", " + Motor.CrearParam(dcIns, "ZONA") + ", " + Motor.CrearParam(dcIns, "FUENTERECURSOS") + ", " + Motor.CrearParam(dcIns, "TIPOVINCULACION") + ", " + Motor.CrearParam(dcIns, "NOMBRECARGO") + ", " + Motor.CrearParam(dcIns, "NOVEDADADMINISTRATIVA") + ", " + Motor.CrearParam(dcIns, "CEDULAREEMPLAZO") + ", " + Motor.CrearParam(dcIns, "AMENAZADO") + ", " + Motor.CrearParam(dcIns, "FECHASTATUSAMENAZADO") + ", " + Motor.CrearParam(dcIns, "GRADO") + ", " + Motor.CrearParam(dcIns, "SOBRESUELDO") + ", " + Motor.CrearParam(dcIns, "NIVELEDUCATIVOENSENANZA") + ", " + Motor.CrearParam(dcIns, "ETNOEDUCADOR") + ", " + Motor.CrearParam(dcIns, "AREAENSENANZA") + ", " + Motor.CrearParam(dcIns, "AREAENSENANZATECNICA") + ", " + Motor.CrearParam(dcIns, "OTRAAREAENSENANZATECNICA") + ", " + Motor.CrearParam(dcIns, "BASICO") + ")";

            // The four key columns appear only in the WHERE clause, so an update never changes the
            // key. Array entries 4 to 39 feed the SET list and entries 0 to 3 feed the WHERE
            // clause.
            dcUpd.CommandText = "UPDATE ANEXO3AARCHIVO1_TPP SET codesquema = " + Motor.CrearParam(dcUpd, "CODESQUEMA") + ",  fechanacimiento = " + Motor.CrearParam(dcUpd, "FECHANACIMIENTO") + ",  primerapellido = " + Motor.CrearParam(dcUpd, "PRIMERAPELLIDO") + ",  segundoapellido = " + Motor.CrearParam(dcUpd, "SEGUNDOAPELLIDO") + ",  primernombre = " + Motor.CrearParam(dcUpd, "PRIMERNOMBRE") + ",  segundonombre = " + Motor.CrearParam(dcUpd, "SEGUNDONOMBRE") + ",  genero = " + Motor.CrearParam(dcUpd, "GENERO") + ",  telefonocelular = " + Motor.CrearParam(dcUpd, "TELEFONOCELULAR") + ",  telefonofijo = " + Motor.CrearParam(dcUpd, "TELEFONOFIJO") + ",  email = " + Motor.CrearParam(dcUpd, "EMAIL") + ",  direccionresidencia = " + Motor.CrearParam(dcUpd, "DIRECCIONRESIDENCIA") + ",  danemunicipioresidencia = " + Motor.CrearParam(dcUpd, "DANEMUNICIPIORESIDENCIA") + ",  estadocivil = " + Motor.CrearParam(dcUpd, "ESTADOCIVIL") + ",  discapacidad = " + Motor.CrearParam(dcUpd, "DISCAPACIDAD") + ",  fechavinculacion = " + Motor.CrearParam(dcUpd, "FECHAVINCULACION") + ",  ultimoniveleducativo = " + Motor.CrearParam(dcUpd, "ULTIMONIVELEDUCATIVO") + ",  ubicacion = " + Motor.CrearParam(dcUpd, "UBICACION") + ",  cargo = " + Motor.CrearParam(dcUpd, "CARGO") + ",  daneestablecimientoeducativo = " + Motor.CrearParam(dcUpd, "DANEESTABLECIMIENTOEDUCATIVO") + ",  danesede = " + Motor.CrearParam(dcUpd, "DANESEDE") + ",  zona = " + Motor.CrearParam(dcUpd, "ZONA") + ",  fuenterecursos = " + Motor.CrearParam(dcUpd, "FUENTERECURSOS") + ",  tipovinculacion = " + Motor.CrearParam(dcUpd, "TIPOVINCULACION") + ",  nombrecargo = " + Motor.CrearParam(dcUpd, "NOMBRECARGO") + ",  novedadadministrativa = " + Motor.CrearParam(dcUpd, "NOVEDADADMINISTRATIVA") + ",  cedulareemplazo = " + Motor.CrearParam(dcUpd, "CEDULAREEMPLAZO") + ",  amenazado = " + Motor.CrearParam(dcUpd, "AMENAZADO") + ",  fechastatusamenazado = " + Motor.CrearParam(dcUpd, "FECHASTATUSAMENAZADO") + ",  grado = " + Motor.CrearParam(dcUpd, "GRADO") + ",  sobresueldo = " + Motor.CrearParam(dcUpd, "SOBRESUELDO") + ",  niveleducativoensenanza = " + Motor.CrearParam(dcUpd, "NIVELEDUCATIVOENSENANZA") + ",  etnoeducador = " + Motor.CrearParam(dcUpd, "ETNOEDUCADOR") + ",  areaensenanza = " + Motor.CrearParam(dcUpd, "AREAENSENANZA") + ",  areaensenanzatecnica = " + Motor.CrearParam(dcUpd, "AREAENSENANZATECNICA") + ",  otraareaensenanzatecnica = " + Motor.CrearParam(dcUpd, "OTRAAREAENSENANZATECNICA") + ",  basico = " + Motor.CrearParam(dcUpd, "BASICO") + " WHERE anio = " + Motor.CrearParam(dcUpd, "ANIO") + " AND mes = " + Motor.CrearParam(dcUpd, "MES") + " AND tipodocumento = " + Motor.CrearParam(dcUpd, "TIPODOCUMENTO") + " AND numerodocumento = " + Motor.CrearParam(dcUpd, "NUMERODOCUMENTO") + "";
            #endregion
        }

        /// <summary>
        /// Loads the row matching the full four-part key into the Archivo1 table, then logs a read
        /// ("S") audit entry with the serialized table, keyed by the document number.
        /// </summary>
        public void Seleccionar(decimal anio, string mes, decimal tipoDocumento, decimal numeroDocumento)
        {
            #region Codigo SELECT
            Motor.ValorParam(dcSel, "ANIO", anio);
            Motor.ValorParam(dcSel, "MES", mes);
            Motor.ValorParam(dcSel, "TIPODOCUMENTO", tipoDocumento);
            Motor.ValorParam(dcSel, "NUMERODOCUMENTO", numeroDocumento);

            // Fills the Archivo1 table through daDatos, which runs dcSel with the four key values
            // just bound.
            Motor.CargarDatos(dsAnexo3AArchivo, daDatos, dsAnexo3AArchivo.Archivo1.TableName);
            //Auditoría.   
            string sDescPista = Motor.Auditoria.SerializarJson(dsAnexo3AArchivo.Tables[dsAnexo3AArchivo.Archivo1.TableName]);
            // Insertar and Actualizar both call this method, so each of them also writes these
            // read entries in addition to its own entry.
            Motor.Auditoria.Pista(numeroDocumento, "CL", "Anexo3AArchivo1", "S", sDescPista);
            #endregion
        }
        /// <summary>
        /// Inserts one row from a 40-element array ordered like the INSERT column list, rereads it
        /// and logs an insert ("I") entry. When validarSeguridad is false, the permission check is
        /// skipped.
        /// </summary>
        public void Insertar(object[] valores, bool validarSeguridad)
        {
            #region Codigo INSERT
            // The permission check comes before any parameter is bound or any SQL is run.
            if (validarSeguridad)
                Motor.Seguridad.Permiso("Anexo3AArchivo1", "I");

            // valores needs at least 40 entries, or indexing throws IndexOutOfRangeException.
            // Entries 0 to 3 are the key: year, month, document type and document number.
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

            Motor.ValorParam(dcIns, "ULTIMONIVELEDUCATIVO", valores[19]);

            Motor.ValorParam(dcIns, "UBICACION", valores[20]);

            Motor.ValorParam(dcIns, "CARGO", valores[21]);

            Motor.ValorParam(dcIns, "DANEESTABLECIMIENTOEDUCATIVO", valores[22]);

            Motor.ValorParam(dcIns, "DANESEDE", valores[23]);

            Motor.ValorParam(dcIns, "ZONA", valores[24]);

            Motor.ValorParam(dcIns, "FUENTERECURSOS", valores[25]);

            Motor.ValorParam(dcIns, "TIPOVINCULACION", valores[26]);

            Motor.ValorParam(dcIns, "NOMBRECARGO", valores[27]);

            Motor.ValorParam(dcIns, "NOVEDADADMINISTRATIVA", valores[28]);

            Motor.ValorParam(dcIns, "CEDULAREEMPLAZO", valores[29]);

            Motor.ValorParam(dcIns, "AMENAZADO", valores[30]);

            Motor.ValorParam(dcIns, "FECHASTATUSAMENAZADO", valores[31]);

            Motor.ValorParam(dcIns, "GRADO", valores[32]);

            Motor.ValorParam(dcIns, "SOBRESUELDO", valores[33]);

            Motor.ValorParam(dcIns, "NIVELEDUCATIVOENSENANZA", valores[34]);

            Motor.ValorParam(dcIns, "ETNOEDUCADOR", valores[35]);

            Motor.ValorParam(dcIns, "AREAENSENANZA", valores[36]);

            Motor.ValorParam(dcIns, "AREAENSENANZATECNICA", valores[37]);

            Motor.ValorParam(dcIns, "OTRAAREAENSENANZATECNICA", valores[38]);

            Motor.ValorParam(dcIns, "BASICO", valores[39]);


            // If this call throws, neither the reread nor the audit entry that follows is reached.
            Motor.EjecutarNoQuery(dcIns);

            // Convert.ToDecimal and Convert.ToString accept the key values in any convertible
            // form, such as an int or a numeric string. Rereading the row lets the audit trail
            // record the stored values.
            Seleccionar(Convert.ToDecimal(valores[0]), Convert.ToString(valores[1]), Convert.ToDecimal(valores[2]), Convert.ToDecimal(valores[3]));

            //Auditoría.   
            string sDescPista = Motor.Auditoria.SerializarJson(dsAnexo3AArchivo.Tables[dsAnexo3AArchivo.Archivo1.TableName]);
            // This entry carries no key argument, unlike the read entry written by Seleccionar.
            Motor.Auditoria.Pista("CL", "Anexo3AArchivo1", "I", sDescPista);
            #endregion
        }
        /// <summary>
        /// Updates the non-key columns of the row identified by valores[0] to valores[3], using the
        /// same 40-element layout as Insertar. It logs an update ("U") entry holding the row as it
        /// was before and after.
        /// </summary>
        public void Actualizar(object[] valores, bool validarSeguridad)
        {
            #region Codigo UPDATE
            // The update ("U") permission is checked before anything is bound or run.
            if (validarSeguridad)
                Motor.Seguridad.Permiso("Anexo3AArchivo1", "U");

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

            Motor.ValorParam(dcUpd, "ULTIMONIVELEDUCATIVO", valores[19]);

            Motor.ValorParam(dcUpd, "UBICACION", valores[20]);

            Motor.ValorParam(dcUpd, "CARGO", valores[21]);

            Motor.ValorParam(dcUpd, "DANEESTABLECIMIENTOEDUCATIVO", valores[22]);

            Motor.ValorParam(dcUpd, "DANESEDE", valores[23]);

            Motor.ValorParam(dcUpd, "ZONA", valores[24]);

            Motor.ValorParam(dcUpd, "FUENTERECURSOS", valores[25]);

            Motor.ValorParam(dcUpd, "TIPOVINCULACION", valores[26]);

            Motor.ValorParam(dcUpd, "NOMBRECARGO", valores[27]);

            Motor.ValorParam(dcUpd, "NOVEDADADMINISTRATIVA", valores[28]);

            Motor.ValorParam(dcUpd, "CEDULAREEMPLAZO", valores[29]);

            Motor.ValorParam(dcUpd, "AMENAZADO", valores[30]);

            Motor.ValorParam(dcUpd, "FECHASTATUSAMENAZADO", valores[31]);

            Motor.ValorParam(dcUpd, "GRADO", valores[32]);

            Motor.ValorParam(dcUpd, "SOBRESUELDO", valores[33]);

            Motor.ValorParam(dcUpd, "NIVELEDUCATIVOENSENANZA", valores[34]);

            Motor.ValorParam(dcUpd, "ETNOEDUCADOR", valores[35]);

            Motor.ValorParam(dcUpd, "AREAENSENANZA", valores[36]);

            Motor.ValorParam(dcUpd, "AREAENSENANZATECNICA", valores[37]);

            Motor.ValorParam(dcUpd, "OTRAAREAENSENANZATECNICA", valores[38]);

            Motor.ValorParam(dcUpd, "BASICO", valores[39]);


            // These direct casts require valores[0], [2] and [3] to hold boxed decimals; an int or
            // a string in those slots throws InvalidCastException, unlike the Convert calls in
            // Insertar. Reading before the update captures the old row.
            Seleccionar((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3]);
            // DataSource is the Archivo1 table that was just filled, so this serializes the row
            // before the update.
            sValorAnterior = Motor.Auditoria.SerializarJson(DataSource);

            // The update must run after the old snapshot is taken; reversing these steps would log
            // the new values as the previous ones.
            Motor.EjecutarNoQuery(dcUpd);

            // Rereads the same key to capture the row as updated.
            Seleccionar((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3]);

            //Auditoría.   
            sDescPista = Motor.Auditoria.SerializarJson(DataSource);
            // Passes the updated row as the description and the pre-update snapshot as the
            // previous value.
            Motor.Auditoria.Pista("CL", "Anexo3AArchivo1", "U", sDescPista, sValorAnterior);
            #endregion
        }

        /// <summary>
        /// Returns true when a row with the four-part key exists. The text and parameters of
        /// dcSelOtros are rebuilt on each call, which lets ValidarDane share the same command.
        /// </summary>
        public bool ExisteRegistro(decimal anio, string mes, decimal tipoDocumento, decimal numeroDocumento)
        {
            // Clearing first removes the parameters left by the previous use of dcSelOtros, so the
            // new text is not paired with stale values.
            dcSelOtros.Parameters.Clear();
            dcSelOtros.CommandText = "SELECT 1 FROM ANEXO3AARCHIVO1_TPP WHERE anio = " + Motor.CrearParam(dcSelOtros, "Anio", anio) 
                 + " AND mes = " + Motor.CrearParam(dcSelOtros, "Mes", mes) + " AND tipodocumento = " + Motor.CrearParam(dcSelOtros, "TipoDocumento", tipoDocumento)
                 + " AND numerodocumento = " + Motor.CrearParam(dcSelOtros, "numerodocumento", numeroDocumento);

            // A scalar of 1 becomes true through ToInt32 and then ToBoolean, and a 0 reaching the
            // conversion yields false.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSelOtros, 0)));
        }

        /// <summary>
        /// Checks for a dependency with the given alternate code, inside a structure in state "A",
        /// whose type options include the dependenciaTipo value.
        /// </summary>
        public bool ValidarDane(decimal dependenciaTipo, string codAlterno)
        {
            dcSelOtros.Parameters.Clear();
            // dependenciaTipo is formatted into the text, so the condition reads "value =
            // BitAnd(dt.opciones, value)". If BitAnd yields the bitwise AND, value 4 matches
            // opciones 6 (6 & 4 = 4) but not opciones 3 (3 & 4 = 0), so every bit of the value
            // must be set in the options.
            dcSelOtros.CommandText = "SELECT 1 FROM Dependencia_TEO d INNER JOIN Estructura_TEO e ON d.codestructura = e.codestructura "
                    + "INNER JOIN DependenciaTipo_TEO dt ON d.coddependenciatipo = dt.coddependenciatipo WHERE e.estado = 'A'"
                    + string.Format(" AND {0} = {1}", dependenciaTipo, Motor.Sql.BitAnd("dt.opciones", (int)dependenciaTipo))
                    + " AND d.codalterno = " + Motor.CrearParam(dcSelOtros, "CodAlterno", codAlterno);
            // Converts the scalar the same way as ExisteRegistro.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSelOtros, 0)));
        }

        #region Propiedades
        /// <summary>
        /// Returns the Archivo1 table, holding whatever the last Seleccionar call loaded.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsAnexo3AArchivo.Tables[dsAnexo3AArchivo.Archivo1.TableName]; }
        }
        #endregion

        #region IDisposable Miembros
        override protected void Dispose(bool disposing)
        {
            // Managed objects are disposed only when disposing is true, but the fields are set to
            // null in both cases.
            if (disposing)
            {
                if (dsAnexo3AArchivo != null)
                    dsAnexo3AArchivo.Dispose();
                if (cnBD != null)
                    cnBD.Dispose();
                if (dcSel != null)
                    dcSel.Dispose();
                if (dcSelOtros != null)
                    dcSelOtros.Dispose();
                if (dcIns != null)
                    dcIns.Dispose();
                if (dcUpd != null)
                    dcUpd.Dispose();
            }
            // Setting the fields to null makes a second Dispose call pass the null checks without
            // disposing anything again.
            dsAnexo3AArchivo = null;
            cnBD = null;
            dcSel = null;
            dcSelOtros = null;
            dcIns = null;
            dcUpd = null;
            // The base cleanup runs last, after this class has released its own objects.
            base.Dispose(disposing);
        }
        #endregion
    }
}
