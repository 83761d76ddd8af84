/*
 * Reads and writes incentive inscriptions through the Motor inherited from BaseBD. One connection
 * is shared by every command. The fixed insert, update, delete and select-by-key statements are
 * built once in the constructor, and later calls only fill in their parameter values. The other
 * lookups rewrite a command's text on each call and then either read a single value or load rows
 * into a DataSet. The DataTable properties return whatever the matching load method last put
 * there, so a load method must run before its property is read. Each CRUD operation writes an
 * audit entry after its database call returns.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// Extends BaseBD, which supplies the Motor behind every connection, parameter, execution,
    /// configuration and audit call; each instance keeps its own connection, commands and result
    /// DataSets, so the properties reflect only loads made through that same instance.
    /// </summary>
    public class InscripcionIncentivoBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Typed DataSet that Seleccionar fills and DataSource reads; it is created once in the
        /// constructor and reused by every Seleccionar call.
        /// </summary>
        InscripcionEquipoDs dsInscripcionEquipo;
        /// <summary>
        /// Insert, update, delete and select commands whose SQL and parameter names are fixed in
        /// the constructor; Insertar, Actualizar, Borrar and Seleccionar only assign values to
        /// those parameters before running them.
        /// </summary>
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        /// <summary>
        /// Used by ObtenerDetallesPostulado for its two COUNT queries, which are read with
        /// LeerEscalar rather than through a data adapter.
        /// </summary>
        IDbCommand dcSelDatos;
        /// <summary>
        /// Its text is replaced on each call by ObtenerRequisitoDocumental or
        /// ObtenerValidarRequisito, and daRequisitos then loads through it.
        /// </summary>
        IDbCommand dcSelRequisitos;
        /// <summary>
        /// VigenciaIncentivo sets both its text and its parameters on every call.
        /// </summary>
        IDbCommand dcSelValIncentivo;
        IDbCommand dcSelDetPostulado;
        IDbCommand dcSelDetPostulante;
        IDbCommand dcDelPostulado;
        /// <summary>
        /// Shared by CargarPostulados and ExistePostuladoIncentivo; each of them assigns its own
        /// text before running, so neither depends on the text the other left behind.
        /// </summary>
        IDbCommand dcSelPostulado;
        /// <summary>
        /// The single connection passed to every command this class creates, including the new
        /// commands returned by CargarFiltro and CargarGrid.
        /// </summary>
        IDbConnection cnBD;
        IDbDataAdapter daDatos;
        IDbCommand dcSelFiltro;
        IDbDataAdapter daCategorias;
        IDbDataAdapter daRequisitos;
        IDbDataAdapter daDetPostulado;
        IDbDataAdapter daDetPostulante;
        IDbDataAdapter daPostulado;
        IDbDataAdapter daFiltro;
        /// <summary>
        /// Typed filter DataSet built once in the constructor; CargarPostulados fills its
        /// INSCRIBIRINCENTIVO_TBS table, and DataSourcePostulados and DataSourceFiltro read tables
        /// from it.
        /// </summary>
        InscripcionEquipoFltDs dsFiltro;
        /// <summary>
        /// Replaced by a new DataSet at the start of each requirement load, so it only ever holds
        /// the table from the most recent of the two requirement methods.
        /// </summary>
        DataSet dsDatosRequisito;
        /// <summary>
        /// These two DataSets stay null until their load method first runs, and each load replaces
        /// them with a new DataSet.
        /// </summary>
        DataSet dsDetPostulado;
        DataSet dsDetPostulante;
  

        // Identificación del constructor.
        public InscripcionIncentivoBD(EVROLIN.HG.BD.Motor Motor)
            : base(Motor)
        {
            // Inicializa todos los atributos declarados de la clase.
            dsInscripcionEquipo = new InscripcionEquipoDs();
            // The connection is created before the commands because each command is bound to it at
            // the moment it is created.
            this.cnBD = Motor.CrearConnection();
            this.dcIns = Motor.CrearCommand(cnBD);
            this.dcUpd = Motor.CrearCommand(cnBD);
            this.dcDel = Motor.CrearCommand(cnBD);
            this.dcSel = Motor.CrearCommand(cnBD);
            this.dcSelDatos = Motor.CrearCommand(cnBD);
            this.dcSelRequisitos = Motor.CrearCommand(cnBD);
            this.dcSelValIncentivo = Motor.CrearCommand(cnBD);
            this.dcSelValIncentivo = Motor.CrearCommand(cnBD);
            this.dcDelPostulado = Motor.CrearCommand(cnBD);
            this.dcSelPostulado = Motor.CrearCommand(cnBD);
            this.dcSelDetPostulado = Motor.CrearCommand(cnBD);
            this.dcSelDetPostulante = Motor.CrearCommand(cnBD);
            // Each adapter wraps one select command, so a later change to that command's
            // CommandText changes what the adapter loads, and no new adapter is needed.
            this.daRequisitos = Motor.CrearDataAdapter(dcSelRequisitos);
            this.daDetPostulado = Motor.CrearDataAdapter(dcSelDetPostulado);
            this.daDetPostulante = Motor.CrearDataAdapter(dcSelDetPostulante);
            this.daPostulado = Motor.CrearDataAdapter(dcSelPostulado);


            // daDatos runs dcSel, whose query filters on CodIncentivo, so Seleccionar loads only
            // the rows for the key it is given.
            this.daDatos = Motor.CrearDataAdapter(dcSel);
            dsFiltro = new InscripcionEquipoFltDs();
            

            // Parametriza y asigna el comando para insertar registros.
            // (Este comando solamente se usa cuando actualice el valor de la llave).
            dcIns.CommandText =
                "Insert into INSCRIBIRINCENTIVO_TBS(CodIncentivo,CodPrograma,CodDefinirIncentivo,FechaPostulacion,Categoria,CodServidorPostulado,CodCargoPostulado,CodDependenciaPostulado,CodServidorPostulante,CodCargoPostulante,CodDependenciaPostulante,CumplimientoRequisitos,Estado,Obs,CodCargoEmpresaProv,CodDependenciaProv, CodNivelContratacionProv, CodNivelContratacion, AntiguedadCargo) values(" +
                Motor.CrearParam(dcIns, "CodIncentivo") + "," +
                Motor.CrearParam(dcIns, "CodPrograma") + "," +
                Motor.CrearParam(dcIns, "CodDefinirIncentivo") + "," +
                Motor.CrearParam(dcIns, "FechaPostulacion") + "," +
                Motor.CrearParam(dcIns, "Categoria") + "," +
                Motor.CrearParam(dcIns, "CodServidorPostulado") + "," +
                Motor.CrearParam(dcIns, "CodCargoPostulado") + "," +
                Motor.CrearParam(dcIns, "CodDependenciaPostulado") + "," +
                Motor.CrearParam(dcIns, "CodServidorPostulante") + "," +
                Motor.CrearParam(dcIns, "CodCargoPostulante") + "," +
                Motor.CrearParam(dcIns, "CodDependenciaPostulante") + "," +
                Motor.CrearParam(dcIns, "CumplimientoRequisitos") + "," + 
                Motor.CrearParam(dcIns, "Estado") + "," +
                Motor.CrearParam(dcIns, "Obs") + "," +
                Motor.CrearParam(dcIns, "CodCargoEmpresaProv") + "," +
                Motor.CrearParam(dcIns, "CodDependenciaProv") + "," +
                Motor.CrearParam(dcIns, "CodNivelContratacionProv") + "," +
                Motor.CrearParam(dcIns, "CodNivelContratacion") + "," +
                Motor.CrearParam(dcIns, "AntiguedadCargo") + 
                ")";


            // Parametriza y asigna el comando para actualizar registros.
            dcUpd.CommandText =
                "Update INSCRIBIRINCENTIVO_TBS set " +
                "CodPrograma=" + Motor.CrearParam(dcUpd, "CodPrograma") + "," +
                "CodDefinirIncentivo=" + Motor.CrearParam(dcUpd, "CodDefinirIncentivo") + "," +
                "FechaPostulacion=" + Motor.CrearParam(dcUpd, "FechaPostulacion") + "," +
                "Categoria=" + Motor.CrearParam(dcUpd, "Categoria") + "," +
                "CodServidorPostulado=" + Motor.CrearParam(dcUpd, "CodServidorPostulado") + "," +
                "CodCargoPostulado=" + Motor.CrearParam(dcUpd, "CodCargoPostulado") + "," +
                "CodDependenciaPostulado=" + Motor.CrearParam(dcUpd, "CodDependenciaPostulado") + "," +
                "CodServidorPostulante=" + Motor.CrearParam(dcUpd, "CodServidorPostulante") + "," +
                "CodCargoPostulante=" + Motor.CrearParam(dcUpd, "CodCargoPostulante") + "," +
                "CodDependenciaPostulante=" + Motor.CrearParam(dcUpd, "CodDependenciaPostulante") + "," +
                "CumplimientoRequisitos=" + Motor.CrearParam(dcUpd, "CumplimientoRequisitos") + "," +
                "Estado=" + Motor.CrearParam(dcUpd, "Estado") + ", " +
                "Obs=" + Motor.CrearParam(dcUpd, "Obs") + ", " +
                "CodCargoEmpresaProv=" + Motor.CrearParam(dcUpd, "CodCargoEmpresaProv") + ", " +
                "CodDependenciaProv=" + Motor.CrearParam(dcUpd, "CodDependenciaProv") + " " +
                "where CodIncentivo=" + Motor.CrearParam(dcUpd, "CodIncentivo");


            // Parametriza y asigna el comando para borrar registros.
            dcDel.CommandText =
                "Delete from INSCRIBIRINCENTIVO_TBS  " +
                "where CodIncentivo=" + Motor.CrearParam(dcDel, "CodIncentivo");


            // Parametriza y asigna el comando para seleccionar registros.
            dcSel.CommandText =
                "Select CodIncentivo,CodPrograma,CodDefinirIncentivo,FechaPostulacion,Categoria,CodServidorPostulado,CodCargoPostulado,CodDependenciaPostulado,CodServidorPostulante,CodCargoPostulante,CodDependenciaPostulante,CumplimientoRequisitos,Estado,Obs,CodCargoEmpresaProv,CodDependenciaProv from INSCRIBIRINCENTIVO_TBS  " +
                "where CodIncentivo=" + Motor.CrearParam(dcSel, "CodIncentivo");
        
        }


        // Sino se usa la liberación de memoria aquí, entonces en la clase derivada

        protected override void Dispose(bool disposing)
        {
            // The connection, the typed DataSet and the four CRUD commands are disposed only when
            // disposing is true; on the finalizer path their references are just cleared below.
            if (disposing)
            {
                // Libera los demás objetos administrados.
                cnBD.Dispose();
                dsInscripcionEquipo.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            // Libera los objetos no administrados y anula sus referencias.
            cnBD = null;
            dsInscripcionEquipo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            // The base class is released last, after this class has dealt with its own fields.
            base.Dispose(disposing);
        }


        /// <summary>
        /// Writes one row that fills all 19 columns of the insert statement. The audit string is
        /// built first from each argument's ToString, so a null String or object argument throws
        /// NullReferenceException there, before any parameter is set or any SQL reaches the
        /// database. The audit entry is written only after EjecutarNoQuery returns, so an insert
        /// that throws leaves no audit record.
        /// </summary>
        public void Insertar(
            decimal codIncentivo,
            decimal codPrograma,
            decimal codDefinirIncentivo,
            DateTime FechaPostulacion,
            String Categoria,
            decimal CodPostulado,
            String CargoPostulado,
            String DepPostulado,
            decimal CodPostulante,
            String CargoPostulante,
            String DepPostulante,
            object CumpRequistos,
            object Estado,
            object Obs,
            object CodCargoEmpresaProv,
            object CodDependenciaProv,
            object CodNivelContratacionProv,
            object CodNivelContratacion,
            object AntiguedadCargo)

        {
            // Se preparan los datos para la pista de auditoría que debe necesariamente
            // ser construida antes de que se invoque el método.
           string infoPista = " " +
                "codIncentivo=" + codIncentivo.ToString() +
                " CodPrograma=" + codPrograma.ToString() +
                " codDefinirIncentivo=" + codDefinirIncentivo.ToString() +
                " FechaPostulacion=" + FechaPostulacion.ToString() +
                " Categoria=" + Categoria.ToString() +
                " CodServidorPostulado=" + CodPostulado.ToString() +
                " CodCargoPostulado=" + CargoPostulado.ToString() +
                " CodDependenciaPostulado=" + DepPostulado.ToString() +
                " CodServidorPostulante=" + CodPostulante.ToString() +
                " CodCargoPostulante=" + CargoPostulante.ToString() +
                " CodDependenciaPostulante=" + DepPostulante.ToString() +
                " CumplimientoRequistos=" + CumpRequistos.ToString() +
                " Estado=" + Estado.ToString() +
                " Obs=" + Obs.ToString() +
                " CodCargoEmpresaProv=" + CodCargoEmpresaProv.ToString() +
                " CodDependenciaProv=" + CodDependenciaProv.ToString() +
                " CodNivelContratacion=" + CodNivelContratacion.ToString() +
                " AntiguedadCargo=" + AntiguedadCargo.ToString();


            // Se ejecuta la operación de adición.
            Motor.ValorParam(dcIns, "codIncentivo", codIncentivo);
            // Values are matched by name to the parameters created in the constructor; the
            // object-typed arguments are passed to ValorParam exactly as given.
            Motor.ValorParam(dcIns, "CodPrograma", codPrograma);
            Motor.ValorParam(dcIns, "codDefinirIncentivo", codDefinirIncentivo);
            Motor.ValorParam(dcIns, "FechaPostulacion", FechaPostulacion);
            Motor.ValorParam(dcIns, "Categoria", Categoria);
            Motor.ValorParam(dcIns, "CodServidorPostulado", CodPostulado);
            Motor.ValorParam(dcIns, "CodCargoPostulado", CargoPostulado);
            Motor.ValorParam(dcIns, "CodDependenciaPostulado", DepPostulado);
            Motor.ValorParam(dcIns, "CodServidorPostulante", CodPostulante);
            Motor.ValorParam(dcIns, "CodCargoPostulante", CargoPostulante);
            Motor.ValorParam(dcIns, "CodDependenciaPostulante", DepPostulante);
            Motor.ValorParam(dcIns, "CumplimientoRequisitos", CumpRequistos);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "CodCargoEmpresaProv", CodCargoEmpresaProv);
            Motor.ValorParam(dcIns, "CodDependenciaProv", CodDependenciaProv);
            Motor.ValorParam(dcIns, "CodNivelContratacionProv", CodNivelContratacionProv);
            Motor.ValorParam(dcIns, "CodNivelContratacion", CodNivelContratacion);
            Motor.ValorParam(dcIns, "AntiguedadCargo", AntiguedadCargo);

            // Runs the insert on the shared connection held in cnBD.
            Motor.EjecutarNoQuery(dcIns);

            // The audit entry uses operation letter "I" under the name "InscribirIncentivo", the
            // same name that Actualizar, Seleccionar and Borrar use with "U", "S" and "D".
            Motor.Auditoria.Pista("BS", "InscribirIncentivo", "I", infoPista);


        }


        /// <summary>
        /// Rewrites the row whose CodIncentivo matches. Only 15 columns are set, so
        /// CodNivelContratacionProv, CodNivelContratacion and AntiguedadCargo keep the values
        /// stored when the row was inserted. A null argument throws while the audit string is
        /// built, and Motor.Seguridad.Permiso is called after that and before any parameter is
        /// assigned.
        /// </summary>
        public void Actualizar(
            decimal codIncentivo,
            decimal codPrograma,
            decimal codDefinirIncentivo,
            DateTime FechaPostulacion,
            String Categoria,
            decimal CodPostulado,
            String CargoPostulado,
            String DepPostulado,
            decimal CodPostulante,
            String CargoPostulante,
            String DepPostulante,
            String CumpRequistos,
            String Estado,
            String Obs,
            object CodCargoEmpresaProv,
            object CodDependenciaProv)
        {
            // Se preparan los datos para la pista de auditoría que debe necesariamente
            // ser construida antes de que se invoque el método.
            string infoPista = " " +
                "codIncentivo=" + codIncentivo.ToString() +
                " CodPrograma=" + codPrograma.ToString() +
                " codDefinirIncentivo=" + codDefinirIncentivo.ToString() +
                " FechaPostulacion=" + FechaPostulacion.ToString() +
                " Categoria=" + Categoria.ToString() +
                " CodServidorPostulado=" + CodPostulado.ToString() +
                " CodCargoPostulado=" + CargoPostulado.ToString() +
                " CodDependenciaPostulado=" + DepPostulado.ToString() +
                " CodServidorPostulante=" + CodPostulante.ToString() +
                " CodCargoPostulante=" + CargoPostulante.ToString() +
                " CodDependenciaPostulante=" + DepPostulante.ToString() +
                " CumplimientoRequistos=" + CumpRequistos.ToString() +
                " Estado=" + Estado.ToString() +
                " Obs=" + Obs.ToString() +
                " CodCargoEmpresaProv=" + CodCargoEmpresaProv.ToString() +
                " CodDependenciaProv=" + CodDependenciaProv.ToString();

            // Se verifica que el usuario tenga permiso para actualizar.
            Motor.Seguridad.Permiso("InscribirIncentivo", "U");

            // Se ejecuta la operación de actualización.
            Motor.ValorParam(dcUpd, "codIncentivo", codIncentivo);
            // The key parameter is set above together with the column values, because the update's
            // where clause reads it from the same command.
            Motor.ValorParam(dcUpd, "CodPrograma", codPrograma);
            Motor.ValorParam(dcUpd, "codDefinirIncentivo", codDefinirIncentivo);
            Motor.ValorParam(dcUpd, "FechaPostulacion", FechaPostulacion);
            Motor.ValorParam(dcUpd, "Categoria", Categoria);
            Motor.ValorParam(dcUpd, "CodServidorPostulado", CodPostulado);
            Motor.ValorParam(dcUpd, "CodCargoPostulado", CargoPostulado);
            Motor.ValorParam(dcUpd, "CodDependenciaPostulado", DepPostulado);
            Motor.ValorParam(dcUpd, "CodServidorPostulante", CodPostulante);
            Motor.ValorParam(dcUpd, "CodCargoPostulante", CargoPostulante);
            Motor.ValorParam(dcUpd, "CodDependenciaPostulante", DepPostulante);
            Motor.ValorParam(dcUpd, "CumplimientoRequisitos", CumpRequistos);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "CodCargoEmpresaProv", CodCargoEmpresaProv);
            Motor.ValorParam(dcUpd, "CodDependenciaProv", CodDependenciaProv);

            // The audit entry below is written only if this execution returns without throwing.
            Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista("BS", "InscribirIncentivo", "U", infoPista);

        }

        // Identificación del método.
        public void Seleccionar(
            decimal codIncentivo)
        {
            // Se preparan los datos para la pista de auditoría que debe necesariamente
            // ser construida antes de que se invoque el método.
            string infoPista = " " +
                "codIncentivo=" + codIncentivo.ToString();

            // Se ejecuta la operación de selección.
            Motor.ValorParam(dcSel, "codIncentivo", codIncentivo);

            // Loads through daDatos into the INSCRIBIRINCENTIVO_TBS table of dsInscripcionEquipo,
            // which is the table DataSource returns; whether rows from an earlier call are kept is
            // up to CargarDatos.
            Motor.CargarDatos(dsInscripcionEquipo, daDatos, "INSCRIBIRINCENTIVO_TBS");

            // The selection is audited with operation letter "S" once the rows have been loaded.
            Motor.Auditoria.Pista("BS", "InscribirIncentivo", "S", infoPista);
        }

        /// <summary>
        /// Deletes the inscription with the given key using the delete command built in the
        /// constructor, and audits it under "InscribirIncentivo" with letter "D".
        /// </summary>
        public void Borrar(decimal codIncentivo)
        {
            // Se preparan los datos para la pista de auditoría que debe necesariamente
            // ser construida antes de que se invoque el método.
            string infoPista = " codIncentivo=" + codIncentivo.ToString();

            // Se ejecuta la operación de eliminación.
            Motor.ValorParam(dcDel, "codIncentivo", codIncentivo);

            // The audit entry is written only after this call returns.
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("BS", "InscribirIncentivo", "D", infoPista);
        }


        /// <summary>
        /// Selects every column of the inscriptions that belong to one incentive definition and
        /// reads a single value with LeerEscalar, which falls back to the empty-string default when
        /// nothing comes back. The value is then turned into a string, and the key is written into
        /// the SQL text using decimal.ToString.
        /// </summary>
        public string ObtenerIncentivo(decimal codDefIncentivo)
        {
            string sql = "SELECT * FROM INSCRIBIRINCENTIVO_TBS WHERE codDefinirIncentivo = " + codDefIncentivo.ToString();

            string codigoIncentivo = Motor.LeerEscalar(sql, string.Empty ) .ToString();

            return codigoIncentivo;
        }


        /// <summary>
        /// Returns the CodPrograma of one incentive definition, or 0 when LeerEscalar gives back
        /// its integer default.
        /// </summary>
        public decimal ObtenerCodigoPrograma(decimal codDefIncentivo)
        {

            decimal CodPrograma;

            string sql = "SELECT CodPrograma FROM DEFINIRINCENTIVO_TBS WHERE codDefinirIncentivo = " + codDefIncentivo.ToString();

            // Convert.ToDecimal accepts both the decimal CodPrograma and the integer default.
            CodPrograma = Convert.ToDecimal(Motor.LeerEscalar(sql, 0));

            return CodPrograma;
        }

        /// <summary>
        /// Checks whether a cargo code is listed in CARGOINCENTIVO_TBS. The query selects the
        /// constant 1, so the result is 1 when a row exists and the default 0 when none does. For
        /// example, codCargo 40 produces the filter CODCARGO = '40'.
        /// </summary>
        public decimal ObtenerCargoIncentivo(decimal codCargo)
        {

            decimal Resultado;

            string sql = "SELECT 1 FROM CARGOINCENTIVO_TBS WHERE CODCARGO = '" + codCargo.ToString() + "'";

            Resultado = Convert.ToDecimal(Motor.LeerEscalar(sql, 0));

            return Resultado;
        }






        /// <summary>
        /// Finds the inscription key for one definition and one nominated servant; the result is 0,
        /// the default, when that servant has no inscription for that definition.
        /// </summary>
        public decimal ObtenerCodigoIncentivo(decimal codDefIncentivo, decimal codServPostulado)
        {

            decimal CodigoIncentivo;

            string sql = "SELECT CodIncentivo FROM INSCRIBIRINCENTIVO_TBS WHERE codDefinirIncentivo = " + codDefIncentivo.ToString() + " AND codServidorPostulado = " + codServPostulado.ToString();

            // Convert.ToDecimal accepts both the decimal CodIncentivo and the integer default.
            CodigoIncentivo = Convert.ToDecimal(Motor.LeerEscalar(sql, 0));

            return CodigoIncentivo;
        }

        /// <summary>
        /// Loads the documentary requirements linked to an incentive definition, each joined to its
        /// requirement text, into table DatosRequisito; DataSourceRequisitos reads that table.
        /// </summary>
        public void ObtenerRequisitoDocumental(decimal codDefIncentivo)
        {
            // A new DataSet here drops any DatosRequisitoValid table loaded earlier, so
            // DataValidarRequisitos returns null after this call until ObtenerValidarRequisito
            // runs again.
            dsDatosRequisito = new DataSet();

            string sql = " SELECT RI.CODREQDOCUMENTAL, RD.REQUISITO "+ 
                         " FROM REQUISITOINCENTIVO_TBS RI "+
                         " INNER JOIN REQUISITODOCUMENTAL_TBS RD ON RD.CODREQDOCUMENTAL = RI.CODREQDOCUMENTAL "+
                         " WHERE RI.CODDEFINCENTIVO = " + codDefIncentivo.ToString();

            dcSelRequisitos.CommandText = sql;

            Motor.CargarDatos(dsDatosRequisito, daRequisitos, "DatosRequisito");
      
        }


        /// <summary>
        /// Loads the requirement codes already recorded for one employee in one inscription into
        /// table DatosRequisitoValid, which DataValidarRequisitos reads.
        /// </summary>
        public void ObtenerValidarRequisito(decimal codIncentivo, decimal codEmpleado)
        {
            // The DataSet is replaced, so DataSourceRequisitos returns null after this call until
            // ObtenerRequisitoDocumental runs again.
            dsDatosRequisito = new DataSet();

            string sql = " SELECT CODREQUISITO " +
                         " FROM DATODIGITALXPOSTULADO_TBS " +
                         " WHERE CODEMPLEADO = " + codEmpleado.ToString() + " AND CODINCENTIVO = " + codIncentivo.ToString();

            // Shares the command and the adapter with ObtenerRequisitoDocumental; only the SQL
            // text and the target table name differ.
            dcSelRequisitos.CommandText = sql;

            Motor.CargarDatos(dsDatosRequisito, daRequisitos, "DatosRequisitoValid");

        }




        /// <summary>
        /// Picks a query from how many active vinculaciones (CODVINCULACIONESTADO = 1) the employee
        /// has. With exactly one, it loads the TIPOREG 2 detail rows and adds rows for the encargo
        /// columns when a second count equals 1. With more than one, it loads a union split by the
        /// situacion list kept in configuration 6250. With none, nothing is loaded, the new DataSet
        /// stays empty and DataDetallePostulado returns null.
        /// </summary>
        public void ObtenerDetallesPostulado(decimal codEmpleado)
        {

            // A fresh DataSet on every call means rows from an earlier employee never carry over.
            dsDetPostulado = new DataSet();          

            // CrearParam creates the codEmpleado parameter and sets its value in one step; the
            // count is read with LeerEscalar and a default of 0.
            dcSelDatos.CommandText =
                                     " SELECT COUNT(CODVINCULACIONESTADO) AS NUMVINCULACION " +
                                     " FROM VINCULACION_TPP " +
                                     " WHERE CODVINCULACIONESTADO = 1 " +
                                     " AND CODEMPLEADO = " + Motor.CrearParam(dcSelDatos, "codEmpleado", codEmpleado);

            // For example, an employee with one active vinculación gets 1 and takes the first
            // branch, one with 3 takes the else-if branch, and one with 0 matches neither branch.
            int NumVinculaciones = (int)Motor.LeerEscalar(dcSelDatos, 0);

            if (NumVinculaciones == 1)
            {
                // The command already holds the codEmpleado parameter of the first count.
                dcSelDatos.CommandText =
                                       " SELECT COUNT(*) " +
                                       " FROM VINCULACIONDET_TPP V " +
                                       " WHERE V.TIPOREG = 2 " +
                                       " AND V.CODSITUACIONLABORAL in (2,5) " +
                                       " AND V.CODEMPLEADO = " + Motor.NombreParam("codEmpleado");

                // Counts the TIPOREG 2 detail rows whose situacion laboral is 2 or 5. A result of
                // exactly 1 chooses the union query below, while 0 or more than 1 falls to the
                // single query in the else branch.
                int NumVinculacion = (int)Motor.LeerEscalar(dcSelDatos, 0);

                if (NumVinculacion == 1)
                {
                    // Two selects joined by UNION. The first names the row's own cargo and
                    // dependencia, and the second names the encargo columns CODENCARGO and
                    // CodDependenciaEncargo; UNION removes rows that come out the same from both
                    // halves. Each half has its own parameter name, codEmpleado1 and codEmpleado2,
                    // because both live in the same command.
                    dcSelDetPostulado.CommandText =
                                                  " SELECT CE.CODCARGOEMPRESA, CE.CARGOEMPRESA, D.CODDEPENDENCIA, D.DEPENDENCIA, V.CODNIVELCONTRATACION " +
                                                  " from VINCULACIONDET_TPP V " +
                                                  " INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = V.CODEMPLEADO " +
                                                  " INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = V.CODCARGOEMPRESA " +
                                                  " INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA = V.CODDEPENDENCIA " +
                                                  " WHERE V.TIPOREG = 2 " +
                                                  " AND E.CODEMPLEADO = " + Motor.CrearParam(dcSelDetPostulado, "codEmpleado1", codEmpleado) + " UNION " +
                                                  " SELECT CE.CODCARGOEMPRESA, CE.CARGOEMPRESA, D.CODDEPENDENCIA, D.DEPENDENCIA, V.CODNIVELCONTRATACION " +
                                                  " from VINCULACIONDET_TPP V " +
                                                  " INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = V.CODEMPLEADO " +
                                                  " INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = V.CODENCARGO " +
                                                  " INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA = V.CodDependenciaEncargo " +
                                                  " WHERE V.TIPOREG = 2 " +
                                                  " AND E.CODEMPLEADO = " + Motor.CrearParam(dcSelDetPostulado, "codEmpleado2", codEmpleado);

                    Motor.CargarDatos(dsDetPostulado, daDetPostulado, "DetallePostulado");         
                               
                }
                else
                {
                    // Only the row's own cargo and dependencia are loaded here, with no encargo
                    // half.
                    dcSelDetPostulado.CommandText =
                                               " SELECT CE.CODCARGOEMPRESA, CE.CARGOEMPRESA, D.CODDEPENDENCIA, D.DEPENDENCIA, V.CODNIVELCONTRATACION " +
                                               " from VINCULACIONDET_TPP V " +
                                               " INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = V.CODEMPLEADO "+
                                               " INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = V.CODCARGOEMPRESA "+
                                               " INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA = V.CODDEPENDENCIA "+
                                               " WHERE V.TIPOREG = 2 "+
                                               " AND E.CODEMPLEADO = " + Motor.CrearParam(dcSelDetPostulado, "codEmpleado1", codEmpleado);
                    Motor.CargarDatos(dsDetPostulado, daDetPostulado, "DetallePostulado");
                }
            }
            else if (NumVinculaciones > 1)
            {
                // Splits the employee's vinculaciones by situacion laboral. The first half takes
                // the NUMVINCULACION values whose situacion is in the list read from configuration
                // 6250, where "3" is the default argument, and the second half takes those not in
                // it. The list text is pasted into IN (...) as it is, so it has to be a
                // comma-separated SQL list; a setting of "3,4" gives IN(3,4).
                dcSelDetPostulado.CommandText =
                                              " SELECT " +
                                              " CE.CODCARGOEMPRESA, CE.CARGOEMPRESA, D.CODDEPENDENCIA, D.DEPENDENCIA, V.CODNIVELCONTRATACION " +
                                              " FROM VINCULACIONDET_TPP V " +
                                              " INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = V.CODCARGOEMPRESA " +
                                              " INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA = V.CODDEPENDENCIA " +
                                              " WHERE NUMVINCULACION IN" +
                                              "(" +
                                              "SELECT NUMVINCULACION " +
                                              " FROM VINCULACIONDET_TPP " +
                                              " WHERE CODEMPLEADO = " + Motor.CrearParam(dcSelDetPostulado, "codEmpleado", codEmpleado) +
                                              " AND CODSITUACIONLABORAL IN" +
                                              "(" +
                                              Motor.LeerConfiguracion(6250, "3") +
                                              ")" +
                                              "  AND TIPOREG = 2" +
                                              ")" +
                                              "  AND V.TIPOREG = 2" +
                                              "  UNION" +
                                              "  SELECT " +
                                              " CE.CODCARGOEMPRESA, CE.CARGOEMPRESA, D.CODDEPENDENCIA, D.DEPENDENCIA, V.CODNIVELCONTRATACION " +
                                              " FROM VINCULACIONDET_TPP V " +
                                              " INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = V.CODCARGOEMPRESA " +
                                              " INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA = V.CODDEPENDENCIA " +
                                              " WHERE NUMVINCULACION IN" +
                                              "(" +
                                              "SELECT NUMVINCULACION " +
                                              " FROM VINCULACIONDET_TPP " +
                                              " WHERE CODEMPLEADO = " + Motor.CrearParam(dcSelDetPostulado, "codEmpleado1", codEmpleado) +
                                              " AND CODSITUACIONLABORAL NOT IN" +
                                              "(" +
                                              Motor.LeerConfiguracion(6250, "3") +
                                              ")" +
                                              "  AND TIPOREG = 2" +
                                              ")" +
                                              "  AND V.TIPOREG = 2";

                // Both halves land in the same DetallePostulado table that the other branches
                // fill, so callers read it the same way whichever branch ran.
                Motor.CargarDatos(dsDetPostulado, daDetPostulado, "DetallePostulado");
            }

        }

        /// <summary>
        /// Loads the postulante's cargo and dependencia for TIPOREG 2 rows into DetallePostulante.
        /// Unlike the postulado lookup, this query has no count step and no nivel de contratación
        /// column.
        /// </summary>
        public void ObtenerDetallesPostulante(decimal codEmpleado)
        {
            dsDetPostulante = new DataSet();

            dcSelDetPostulante.CommandText = 
                                            " SELECT CE.CODCARGOEMPRESA, CE.CARGOEMPRESA, D.CODDEPENDENCIA, D.DEPENDENCIA " +
                                            " from VINCULACIONDET_TPP V " +
                                            " INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = V.CODEMPLEADO " +
                                            " INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = V.CODCARGOEMPRESA " +
                                            " INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA = V.CODDEPENDENCIA " +
                                            " WHERE V.TIPOREG = 2 " +
                                            " AND E.CODEMPLEADO = " + Motor.CrearParam(dcSelDetPostulante, "codEmpleado", codEmpleado);

            Motor.CargarDatos(dsDetPostulante, daDetPostulante, "DetallePostulante");
        }


        /// <summary>
        /// Returns true when the definition whose CodDefinirIncentivo equals CodIncentivo has an
        /// inscription window that contains the current time, meaning its start is at or before now
        /// and its end is at or after now. The query selects the literal 'Incentivos', so any
        /// matching row yields a value other than the empty default.
        /// </summary>
        public bool VigenciaIncentivo(decimal CodIncentivo)
        {
            // The text and its three parameters are recreated on each call on this command.
            dcSelValIncentivo.CommandText = "Select 'Incentivos' from DEFINIRINCENTIVO_TBS  where CodDefinirIncentivo =" + Motor.CrearParam(dcSelValIncentivo, "CodDefIncentivo") + " and FechaHoraInicialInscripcion <=" + Motor.CrearParam(dcSelValIncentivo, "FechaInicial") + " and FechaHoraFinalInscripcion >=" + Motor.CrearParam(dcSelValIncentivo, "FechaFinal");
            string existe;
            string infoPista = " CodDefIncentivo=" + CodIncentivo.ToString() + " FechaIni=" + DateTime.Now.ToString() + " FechaFin=" + DateTime.Now.ToString();

            Motor.ValorParam(dcSelValIncentivo, "CodDefIncentivo", CodIncentivo);
            Motor.ValorParam(dcSelValIncentivo, "FechaInicial", DateTime.Now);
            Motor.ValorParam(dcSelValIncentivo, "FechaFinal", DateTime.Now);

            // The cast to string matches both the query's only column, a string literal, and the
            // string default.
            existe =(string) Motor.LeerEscalar(dcSelValIncentivo,"");

            // The check is audited under the name "Incentivo", whatever the result turns out to
            // be.
            Motor.Auditoria.Pista("BS", "Incentivo", "S", infoPista);

            if (existe == "")
                return false;
            else
                return true;
           
        }


        /// <summary>
        /// Deletes the inscription with the given key through dcDelPostulado, whose text and
        /// parameter are built on each call, and audits it under "Postulado".
        /// </summary>
        public void BorrarPostulado(decimal codIncentivo)
        {
            dcDelPostulado.CommandText = "DELETE FROM INSCRIBIRINCENTIVO_TBS WHERE codIncentivo = " + Motor.CrearParam(dcDelPostulado, "codIncentivo", codIncentivo);

            Motor.EjecutarNoQuery(dcDelPostulado);

            string infoPista = string.Format(" codIncentivo={0}", codIncentivo.ToString());
            Motor.Auditoria.Pista("BS", "Postulado", "D", infoPista);
        }

        /// <summary>
        /// Lists the inscriptions of one definition whose CODSERVIDORPOSTULANTE equals
        /// codPostulado, with the nominated employee's name returned as column POSTULADO. The rows
        /// go into the INSCRIBIRINCENTIVO_TBS table of dsFiltro, which DataSourcePostulados reads.
        /// </summary>
        public void CargarPostulados(decimal codPostulado, decimal codDefIncentivo)
        {
            dcSelPostulado.CommandText =
                " SELECT I.CODINCENTIVO, DI.INCENTIVO, E.CODEMPLEADO, E.EMPLEADO POSTULADO, I.FECHAPOSTULACION " +
                " FROM INSCRIBIRINCENTIVO_TBS I " +
                " INNER JOIN DEFINIRINCENTIVO_TBS DI ON DI.CODDEFINIRINCENTIVO = I.CODDEFINIRINCENTIVO " +
                " INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = I.CODSERVIDORPOSTULADO " +
                " WHERE I.CODDEFINIRINCENTIVO = " + Motor.CrearParam(dcSelPostulado, "codDefIncentivo", codDefIncentivo) +
                " AND I.CODSERVIDORPOSTULANTE = " + Motor.CrearParam(dcSelPostulado, "codPostulado", codPostulado);

            // dsFiltro is not recreated here, so this table lives in the same DataSet that
            // DataSourceFiltro reads.
            Motor.CargarDatos(dsFiltro, daPostulado, "INSCRIBIRINCENTIVO_TBS");

        }



        /// <summary>
        /// Returns true when the servant already has an inscription for the definition. It rewrites
        /// dcSelPostulado, which is harmless because CargarPostulados assigns its own text again
        /// before each load.
        /// </summary>
        public bool ExistePostuladoIncentivo(decimal CodDefIncentivo, decimal codServPostulado)
        {
            dcSelPostulado.CommandText = "Select 'Incentivos' from INSCRIBIRINCENTIVO_TBS  where CodDefinirIncentivo =" + Motor.CrearParam(dcSelPostulado, "CodDefIncentivo") + " and codServidorPostulado = " + Motor.CrearParam(dcSelPostulado, "codServPostulado");
            string existe;
            string infoPista = " CodDefIncentivo=" + CodDefIncentivo.ToString() + " codServPostulado=" + codServPostulado.ToString();

            Motor.ValorParam(dcSelPostulado, "CodDefIncentivo", CodDefIncentivo);
            Motor.ValorParam(dcSelPostulado, "codServPostulado", codServPostulado);

            existe = (string)Motor.LeerEscalar(dcSelPostulado, "");

            Motor.Auditoria.Pista("BS", "Incentivo", "S", infoPista);

            if (existe == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Reads FECHAFINAL of one definition, with the key formatted by Motor.Sql.Numero; the
        /// result is DateTime.MinValue when LeerEscalar returns its default.
        /// </summary>
        public DateTime ObtenerFechaFinIncentivo(decimal CodIncentivo)
        {
            string sql = "SELECT FECHAFINAL\r\n                        FROM DEFINIRINCENTIVO_TBS \r\n                        WHERE CODDEFINIRINCENTIVO =" + Motor.Sql.Numero(CodIncentivo);
            DateTime fecha = (DateTime)Motor.LeerEscalar(sql, DateTime.MinValue);
            return fecha;

        }

        /// <summary>
        /// Works like ObtenerFechaFinIncentivo, but the column comes from Campo and is placed into
        /// the SQL as text. Campo therefore has to name a date column of DEFINIRINCENTIVO_TBS, or
        /// the cast to DateTime throws InvalidCastException.
        /// </summary>
        public DateTime ObtenerFechaIncentivoInscripcion(decimal CodIncentivo, string Campo)
        {
            string sql = "SELECT " + Campo + "\r\n                        FROM DEFINIRINCENTIVO_TBS \r\n                        WHERE CODDEFINIRINCENTIVO =" + Motor.Sql.Numero(CodIncentivo);
            DateTime fecha = (DateTime)Motor.LeerEscalar(sql, DateTime.MinValue);
            return fecha;
        }
       

        // Identificación de propiedades

        public DataTable DataSourcePostulados
        {
            // The DataTableCollection name indexer returns null when dsFiltro has no table by that
            // name.
            get { return dsFiltro.Tables["INSCRIBIRINCENTIVO_TBS"]; }
        }

        public DataTable DataSource
        {
            get
            {
                // Holds the rows from the last Seleccionar call on this instance.
                return dsInscripcionEquipo.Tables["INSCRIBIRINCENTIVO_TBS"];
            }
        }

        public DataTable DataDetallePostulado
        {
            get
            {
                // Throws NullReferenceException if read before the first ObtenerDetallesPostulado
                // call, and returns null after a call that loaded nothing because the employee had
                // no active vinculaciones.
                return dsDetPostulado.Tables["DetallePostulado"];
            }
        }

        public DataTable DataDetallePostulante
        {
            get
            {
                // Throws NullReferenceException until ObtenerDetallesPostulante has run once.
                return dsDetPostulante.Tables["DetallePostulante"];
            }
        }


        public DataTable DataSourceRequisitos
        {
            get
            {
                // Returns null when the last requirement load was ObtenerValidarRequisito, because
                // that call replaced the DataSet.
                return dsDatosRequisito.Tables["DatosRequisito"];
            }
        }

        public DataTable DataValidarRequisitos
        {
            get
            {
                // Returns null when the last requirement load was ObtenerRequisitoDocumental.
                return dsDatosRequisito.Tables["DatosRequisitoValid"];
            }
        }


        /// <summary>
        /// Returns a new command on the shared connection whose text is only the condition " AND
        /// CODINCENTIVO = &lt;param&gt;", or empty text when codIncentivo is null, empty or
        /// whitespace. The caller owns and disposes the command and has to place this text after an
        /// existing WHERE clause.
        /// </summary>
        public IDbCommand CargarFiltro(string codIncentivo)
        {

            IDbCommand cmCommand = Motor.CrearCommand(cnBD);
            {
                // The value passes through Motor.Sql.Numero before it becomes the parameter value.
                if (!string.IsNullOrWhiteSpace(codIncentivo))
                    cmCommand.CommandText += " AND CODINCENTIVO  = " + Motor.CrearParam(cmCommand, "CODINCENTIVO", Motor.Sql.Numero(codIncentivo.ToString()));

                return cmCommand;
            }

        }

        /// <summary>
        /// Builds a new command holding only AND conditions, one for each argument greater than
        /// zero, with the values passed as strings. For example, (5, 0) gives " AND CODINCENTIVO =
        /// &lt;param&gt;", (5, 7) adds " AND CODDEFINIRINCENTIVO = &lt;param&gt;", and (0, 0)
        /// leaves the text empty.
        /// </summary>
        public IDbCommand CargarGrid(decimal codIncentivo, decimal codInscripcion)
        {
            IDbCommand cmCommand = Motor.CrearCommand(cnBD);
            {

                if (codIncentivo > 0 && !string.IsNullOrWhiteSpace(codIncentivo.ToString()))
                    cmCommand.CommandText += " AND CODINCENTIVO = " + Motor.CrearParam(cmCommand, "CODINCENTIVO", codIncentivo.ToString());

                // The parameter is named CODDEFINCENTIVO even though the column it filters is
                // CODDEFINIRINCENTIVO.
                if (codInscripcion > 0 && !string.IsNullOrWhiteSpace(codInscripcion.ToString()))
                    cmCommand.CommandText += " AND CODDEFINIRINCENTIVO = " + Motor.CrearParam(cmCommand, "CODDEFINCENTIVO", codInscripcion.ToString());


                return cmCommand;
            }

        }

        /// <summary>
        /// Reads the Filtro table of the same dsFiltro that CargarPostulados loads into.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }

        

        // Criterios de ordenamiento
        // !!! estos tienen que estar renombrados como {nombre_tabla}LsSel
        public class CategoriaIncentivoLsSel : EVROLIN.HG.BD.LsSel
        {
            /// <summary>
            /// Builds a selection list from view CATEGORIAINCENTIVO_VUBS using the CODCATEGORIA and
            /// CATEGORIA columns, limited by the condition text "CODDEFINCENTIVO =" plus the value;
            /// a value of 4 gives "CODDEFINCENTIVO =4".
            /// </summary>
            public CategoriaIncentivoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo, decimal codDefIncentivo)
                : base(MotorBD, "CATEGORIAINCENTIVO_VUBS", "CODCATEGORIA", "CATEGORIA", "CODDEFINCENTIVO =" + codDefIncentivo.ToString(), "", false)
            {
                // The flag is copied onto the base property only after the base constructor has
                // finished.
                base.AgregarItemTodo = AgregarItemTodo;
            }
        }
      
 
    }
}
