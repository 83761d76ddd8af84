/*
 * Reads and maintains a catalog of saved queries (Consulta_TDC), their per-connection variants
 * (CONSULTACONEXION_TDC) and the table, column, relation and parameter metadata that describes
 * them. The constructor opens one connection and builds a set of parameterized commands that the
 * write and keyed-read methods reuse: they bind values, execute through Motor, and record an audit
 * entry. Those methods check a permission before binding, so a refused permission stops the call
 * before any SQL runs. Other reads build a throwaway command per call and fill either the typed
 * dataset dsGestorConsulta or the untyped dsDatos. Many of them replace dsGestorConsulta with a
 * new instance, so the DataSource properties always show whatever the last such call loaded.
 */
using System;
using System.Data;
using System.Linq;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Builds on BaseBD, whose Motor supplies the connection, commands, parameters, security
    /// checks, auditing and SQL dialect helpers used throughout.
    /// </summary>
    public class GestorConsultaBD : BaseBD
    {
        /// <summary>
        /// Shared typed result set that the DataSource properties read. Methods that assign a new
        /// GestorConsultaDs drop any tables loaded earlier, while CargarParametros and
        /// CargarParamEntradaObligatorio add to the current instance.
        /// </summary>
        public GestorConsultaDs dsGestorConsulta;
        /// <summary>
        /// Single connection that every prepared command and most of the per-call commands are
        /// bound to. CargarParametros and CargarParamEntradaObligatorio open their own connections
        /// instead.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Keyed select on Consulta_TDC, also driven by daDatos. CargarDatos2 overwrites its
        /// CommandText, so after that call daDatos no longer runs the select built in the
        /// constructor.
        /// </summary>
        private IDbCommand dcSel;
        private IDbCommand dcSelColumna;
        private IDbCommand dcUpdConsulta;
        private IDbCommand dcUpdConsultaConexion;
        private IDbCommand dcInsConsulta;
        /// <summary>
        /// Second insert form that takes explicit VALUES and a PESO column rather than copying
        /// fields from a base query row.
        /// </summary>
        private IDbCommand dcInsConsulta2;
        private IDbCommand dcInsConsultaConexion;
        private IDbCommand dcDelConsulta;
        private IDbCommand dcDelConsultaConexion;
        /// <summary>
        /// Adapters bound to dcSel and dcSelColumna, so they run whatever text those commands
        /// currently hold.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosColumna;
        /// <summary>
        /// Untyped dataset filled by the column-listing methods, CargarCodigoConsulta and
        /// CargarDatos2. CargarDatos2 creates it only when it is still null.
        /// </summary>
        public DataSet dsDatos;

        /// <summary>
        /// Creates every prepared command once, so later calls only set parameter values.
        /// Motor.CrearParam both registers a parameter on the given command and returns the
        /// placeholder text spliced into the SQL.
        /// </summary>
        public GestorConsultaBD(Motor MotorBD) : base(MotorBD)
        {
            dsGestorConsulta = new GestorConsultaDs();
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            dcSelColumna = Motor.CrearCommand(cnBD);
            dcUpdConsulta = Motor.CrearCommand(cnBD);
            dcUpdConsultaConexion = Motor.CrearCommand(cnBD);
            dcInsConsulta = Motor.CrearCommand(cnBD);
            dcInsConsulta2 = Motor.CrearCommand(cnBD);
            dcInsConsultaConexion = Motor.CrearCommand(cnBD);
            dcDelConsulta = Motor.CrearCommand(cnBD);
            dcDelConsultaConexion = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosColumna = Motor.CrearDataAdapter(dcSelColumna);


            // Fetches one query definition by key, loaded by SeleccionarConsulta_TDC.
            dcSel.CommandText = " Select "
                                + " CodConsulta, Consulta, Descripcion, Usuario, NivelPublicacion, "
                                + " TextoSelect, TextoFrom, TextoWhere, TextoOrderBy, TextoGroupBy, FechaCreacion, "
                                + " NumEjecucion, Editable, Terminado,CodConsultaBase "
                                + " From Consulta_TDC "
                                + " Where CodConsulta=" + Motor.CrearParam(dcSel, "CodConsulta");

            // Upper on both sides makes the table-name match case-insensitive. For example,
            // "cliente" matches a stored "CLIENTE".
            dcSelColumna.CommandText = " Select Tabla,Columna,DescripcionColumna,Tipo "
                                       + " from TablaColumna_TDC"
                                       + " where Upper(Tabla)=Upper(" + Motor.CrearParam(dcSelColumna, "Tabla") + ")";

            // Only the five text fragments of the query change. Name, description, owner and flags
            // are left as they are.
            dcUpdConsulta.CommandText = "Update Consulta_TDC "
                                        + " set TextoSelect=" + Motor.CrearParam(dcUpdConsulta, "TextoSelect")
                                        + ",TextoFrom=" + Motor.CrearParam(dcUpdConsulta, "TextoFrom")
                                        + ",TextoWhere=" + Motor.CrearParam(dcUpdConsulta, "TextoWhere")
                                        + ",TextoGroupBy=" + Motor.CrearParam(dcUpdConsulta, "TextoGroupBy")
                                        + ",TextoOrderBy=" + Motor.CrearParam(dcUpdConsulta, "TextoOrderBy")
                                        + " where CodConsulta=" + Motor.CrearParam(dcUpdConsulta, "CodConsulta");

            // Rows are keyed by the pair (CodConsulta, CodConexion), so one query can hold
            // different text for each connection.
            dcUpdConsultaConexion.CommandText = "UPDATE CONSULTACONEXION_TDC " +
                                        " SET Consulta=" + Motor.CrearParam(dcUpdConsultaConexion, "Consulta") + 
                                        ",TextoSelect=" + Motor.CrearParam(dcUpdConsultaConexion, "TextoSelect") +
                                        ",TextoFrom=" + Motor.CrearParam(dcUpdConsultaConexion, "TextoFrom") +
                                        ",TextoWhere=" + Motor.CrearParam(dcUpdConsultaConexion, "TextoWhere") +
                                        ",TextoGroupBy=" + Motor.CrearParam(dcUpdConsultaConexion, "TextoGroupBy") +
                                        ",TextoOrderBy=" + Motor.CrearParam(dcUpdConsultaConexion, "TextoOrderBy") +
                                        " where CodConsulta=" + Motor.CrearParam(dcUpdConsultaConexion, "CodConsulta") +
                                        " AND CODCONEXION = " + Motor.CrearParam(dcUpdConsultaConexion, "CodConexion");

            // Insert-from-select: NivelPublicacion, TextoGroupBy, NumEjecucion, Editable and
            // Terminado are copied from the row whose CodConsulta equals CodConsultaBase. If that
            // base row does not exist, the select yields nothing and no row is inserted.
            // Motor.NombreParam reuses the placeholder name already registered for
            // CodConsultaBase, so one bound value feeds both the inserted column and the WHERE.
            // FechaCreacion is GETDATE() for SqlClient and Sysdate for any other provider.
            dcInsConsulta.CommandText = " Insert Into Consulta_TDC "
                                        + " ( CodConsulta,Consulta,Descripcion,Usuario,NivelPublicacion,TextoSelect,TextoFrom,TextoWhere,TextoOrderBy,TextoGroupBy,FechaCreacion "
                                        + ",NumEjecucion,Editable,Terminado,Codconsultabase,Opciones) "
                                        + " Select " + Motor.CrearParam(dcInsConsulta, "CodConsulta") + ',' + Motor.CrearParam(dcInsConsulta, "Consulta") + ',' + Motor.CrearParam(dcInsConsulta, "Descripcion") + ',' + Motor.CrearParam(dcInsConsulta, "Usuario") + ","
                                        + "NivelPublicacion," + Motor.CrearParam(dcInsConsulta, "TextoSelect") + "," + Motor.CrearParam(dcInsConsulta, "TextoFrom") + "," + Motor.CrearParam(dcInsConsulta, "TextoWhere") + "," + Motor.CrearParam(dcInsConsulta, "TextoOrderBy") + ","
                                        + "TextoGroupBy," + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "GETDATE()" : "Sysdate") + ","
                                        + "NumEjecucion,Editable,Terminado," + Motor.CrearParam(dcInsConsulta, "CodConsultaBase") + "," + Motor.CrearParam(dcInsConsulta, "Opciones")
                                        + " From Consulta_TDC "
                                        + " Where CodConsulta=" + Motor.NombreParam("CodConsultaBase");

            dcDelConsulta.CommandText = " Delete From Consulta_TDC "
                                        + " where CodConsulta=" + Motor.CrearParam(dcDelConsulta, "CodConsulta");


            // Removes a single connection variant. Both key parts must match.
            dcDelConsultaConexion.CommandText = "DELETE CONSULTACONEXION_TDC WHERE CODCONSULTA = " + Motor.CrearParam(dcDelConsultaConexion, "CODCONSULTA") +
                                                                              " AND CODCONEXION = " + Motor.CrearParam(dcDelConsultaConexion, "CODCONEXION");

            // NivelPublicacion is fixed to 1, and TextoGroupBy, NumEjecucion, Editable and
            // Terminado are written as NULL. The row is inserted even when no row matches
            // CodConsultaBase.
            dcInsConsulta2.CommandText = @" Insert Into Consulta_TDC ( CodConsulta,Consulta,Descripcion,Usuario,NivelPublicacion,TextoSelect,TextoFrom,TextoWhere,TextoOrderBy,TextoGroupBy,FechaCreacion 
                                        ,NumEjecucion,Editable,Terminado,Codconsultabase,Opciones, PESO) VALUES (" +
                                            Motor.CrearParam(dcInsConsulta2, "CodConsulta") + "," +
                                            Motor.CrearParam(dcInsConsulta2, "Consulta") + "," +
                                            Motor.CrearParam(dcInsConsulta2, "Descripcion") + "," +
                                            Motor.CrearParam(dcInsConsulta2, "Usuario") + "," +           
                                            "1," +
                                            Motor.CrearParam(dcInsConsulta2, "TextoSelect") + "," + 
                                            Motor.CrearParam(dcInsConsulta2, "TextoFrom") + "," + 
                                            Motor.CrearParam(dcInsConsulta2, "TextoWhere") + "," + 
                                            Motor.CrearParam(dcInsConsulta2, "TextoOrderBy") + "," +
                                            "NULL," +
                                            (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "GETDATE()" : "Sysdate") + "," +
                                            "NULL," +
                                            "NULL," +
                                            "NULL," +
                                            Motor.CrearParam(dcInsConsulta2, "CodConsultaBase") + "," +
                                            Motor.CrearParam(dcInsConsulta2, "Opciones") + "," +
                                            Motor.CrearParam(dcInsConsulta2, "PESO")  + "" +
                                            ")";



            // Adds a connection-specific copy of a query's text, keyed by CODCONSULTA and
            // CODCONEXION.
            dcInsConsultaConexion.CommandText = @"  
                INSERT INTO CONSULTACONEXION_TDC (CODCONSULTA, CODCONEXION, CONSULTA, TEXTOSELECT, TEXTOFROM, TEXTOWHERE, TEXTOORDERBY, TEXTOGROUPBY) 
                VALUES (" + Motor.CrearParam(dcInsConsultaConexion, "CODCONSULTA") + @",  
                        " + Motor.CrearParam(dcInsConsultaConexion, "CODCONEXION") + @",
                        " + Motor.CrearParam(dcInsConsultaConexion, "CONSULTA") + @",
                        " + Motor.CrearParam(dcInsConsultaConexion, "TEXTOSELECT") + @", 
                        " + Motor.CrearParam(dcInsConsultaConexion, "TEXTOFROM") + @", 
                        " + Motor.CrearParam(dcInsConsultaConexion, "TEXTOWHERE") + @", 
                        " + Motor.CrearParam(dcInsConsultaConexion, "TEXTOORDERBY") + @", 
                        " + Motor.CrearParam(dcInsConsultaConexion, "TEXTOGROUPBY") + 
                        ")";

        }

        /// <summary>
        /// Releases the connection, the typed dataset and the prepared commands, then hands off to
        /// BaseBD.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are disposed only when called from Dispose(). The finalizer path
            // just clears references.
            if (disposing)
            {
                cnBD.Dispose();
                dsGestorConsulta.Dispose();
                dcSel.Dispose();
                dcSelColumna.Dispose();
                dcUpdConsulta.Dispose();
                dcUpdConsultaConexion.Dispose();
                dcInsConsulta.Dispose();
                dcInsConsultaConexion.Dispose();
                dcDelConsulta.Dispose();
                dcDelConsultaConexion.Dispose();
            }
            // References are nulled in both paths, so any later call on this instance fails on a
            // null field.
            cnBD = null;
            dsGestorConsulta = null;
            dcSel = null;
            dcSelColumna = null;
            dcUpdConsulta = null;
            dcUpdConsultaConexion = null;
            dcInsConsulta = null;
            dcInsConsultaConexion = null;
            dcDelConsulta = null;
            dcDelConsultaConexion = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Checks "S" permission on Consulta_TDC, binds the key, loads the row into the
        /// Consulta_TDC table read by DataSource, then writes the audit trail.
        /// </summary>
        public void SeleccionarConsulta_TDC(string CodConsulta)
        {
            // The criterion text is used only for the audit entry. For CodConsulta "GC01" it reads
            // " CodConsulta=GC01". The query itself uses the bound parameter.
            string sCriterio = " CodConsulta=" + CodConsulta;
            Motor.Seguridad.Permiso("Consulta_TDC", "S");
            Motor.ValorParam(dcSel, "CodConsulta", CodConsulta);
            Motor.CargarDatos(dsGestorConsulta, daDatos, "Consulta_TDC");
            Motor.Auditoria.Pista("GC", "Consulta_TDC", "S", sCriterio);
        }

        /// <summary>
        /// Overwrites the five text fragments of an existing query. If no row matches CodConsulta,
        /// nothing changes, but the audit entry is still written.
        /// </summary>
        public void ActualizarConsulta_TDC(string CodConsulta, string TextoSelect, string TextoFrom, string TextoWhere, string TextoGroupBy, string TextoOrderBy)
        {
            string sCriterio = " CodConsulta=" + CodConsulta;
            Motor.Seguridad.Permiso("Consulta_TDC", "U");
            Motor.ValorParam(dcUpdConsulta, "CodConsulta", CodConsulta);
            Motor.ValorParam(dcUpdConsulta, "TextoSelect", TextoSelect);
            Motor.ValorParam(dcUpdConsulta, "TextoFrom", TextoFrom);
            Motor.ValorParam(dcUpdConsulta, "TextoWhere", TextoWhere);
            Motor.ValorParam(dcUpdConsulta, "TextoGroupBy", TextoGroupBy);
            Motor.ValorParam(dcUpdConsulta, "TextoOrderBy", TextoOrderBy);
            Motor.EjecutarNoQuery(dcUpdConsulta);
            Motor.Auditoria.Pista("GC", "Consulta_TDC", "U", sCriterio);
        }

        /// <summary>
        /// Rewrites the name and text of one connection variant, using the two-part key for both
        /// the WHERE and the audit criterion.
        /// </summary>
        public void ActualizarConsultaConexion(string CodConsulta, 
                                               string CodConexion, 
                                               string Consulta, 
                                               string TextoSelect, 
                                               string TextoFrom, 
                                               string TextoWhere, 
                                               string TextoGroupBy, 
                                               string TextoOrderBy)
        {
            string sCriterio = " CodConsulta=" + CodConsulta + ", CodConexion=" + CodConexion;
            Motor.Seguridad.Permiso("CONSULTACONEXION_TDC", "U");
            Motor.ValorParam(dcUpdConsultaConexion, "CodConsulta", CodConsulta);
            Motor.ValorParam(dcUpdConsultaConexion, "CodConexion", CodConexion);
            Motor.ValorParam(dcUpdConsultaConexion, "Consulta", Consulta);
            Motor.ValorParam(dcUpdConsultaConexion, "TextoSelect", TextoSelect);
            Motor.ValorParam(dcUpdConsultaConexion, "TextoFrom", TextoFrom);
            Motor.ValorParam(dcUpdConsultaConexion, "TextoWhere", TextoWhere);
            Motor.ValorParam(dcUpdConsultaConexion, "TextoGroupBy", TextoGroupBy);
            Motor.ValorParam(dcUpdConsultaConexion, "TextoOrderBy", TextoOrderBy);
            Motor.EjecutarNoQuery(dcUpdConsultaConexion);
            Motor.Auditoria.Pista("GC", "CONSULTACONEXION_TDC", "U", sCriterio);
        }

        /// <summary>
        /// Clones a base query under a new key through dcInsConsulta, so it depends on the base row
        /// existing. The permission checked is "U", while the audit records "I".
        /// </summary>
        public void InsertarConsulta_TDC(string CodConsulta, string Consulta, string Descripcion, string Usuario, string TextoSelect, string TextoFrom, string TextoWhere, string TextoOrderBy, string CodConsultaBase, decimal Opciones)
        {
            string sCriterio = " CodConsulta=" + CodConsulta;
            Motor.Seguridad.Permiso("Consulta_TDC", "U");
            Motor.ValorParam(dcInsConsulta, "CodConsulta", CodConsulta);
            Motor.ValorParam(dcInsConsulta, "Consulta", Consulta);
            Motor.ValorParam(dcInsConsulta, "Descripcion", Descripcion);
            Motor.ValorParam(dcInsConsulta, "Usuario", Usuario);
            Motor.ValorParam(dcInsConsulta, "TextoSelect", TextoSelect);
            Motor.ValorParam(dcInsConsulta, "TextoFrom", TextoFrom);
            Motor.ValorParam(dcInsConsulta, "TextoWhere", TextoWhere);
            Motor.ValorParam(dcInsConsulta, "TextoOrderBy", TextoOrderBy);
            Motor.ValorParam(dcInsConsulta, "CodConsultaBase", CodConsultaBase);
            Motor.ValorParam(dcInsConsulta, "Opciones", Opciones);
            Motor.EjecutarNoQuery(dcInsConsulta);
            Motor.Auditoria.Pista("GC", "Consulta_TDC", "I", sCriterio);
        }

        /// <summary>
        /// Deletes the main query row only. CONSULTACONEXION_TDC rows are removed separately
        /// through BorrarConsultaConexion.
        /// </summary>
        public void BorrarConsulta_TDC(string CodConsulta)
        {
            string sCriterio = " CodConsulta=" + CodConsulta;
            Motor.Seguridad.Permiso("Consulta_TDC", "D");
            Motor.ValorParam(dcDelConsulta, "CodConsulta", CodConsulta);
            Motor.EjecutarNoQuery(dcDelConsulta);
            Motor.Auditoria.Pista("GC", "Consulta_TDC", "D", sCriterio);
        }

        /// <summary>
        /// Deletes one connection variant. Permission and audit use the CONSULTACONEXION_TDC name.
        /// </summary>
        public void BorrarConsultaConexion(string CodConsulta, string CodConexion)
        {
            string sCriterio = " CodConsulta=" + CodConsulta + ", CodConexion=" + CodConexion;
            Motor.Seguridad.Permiso("CONSULTACONEXION_TDC", "D");
            Motor.ValorParam(dcDelConsultaConexion, "CODCONSULTA", CodConsulta);
            Motor.ValorParam(dcDelConsultaConexion, "CODCONEXION", CodConexion);
            Motor.EjecutarNoQuery(dcDelConsultaConexion);
            Motor.Auditoria.Pista("GC", "CONSULTACONEXION_TDC", "D", sCriterio);
        }

        /// <summary>
        /// Loads column metadata for one table into the ConsultaTablaColumna_TDC table, with no
        /// permission check or audit.
        /// </summary>
        public void SeleccionarTablaColumna_TDC(string Tabla)
        {
            Motor.ValorParam(dcSelColumna, "Tabla", Tabla);
            Motor.CargarDatos(dsGestorConsulta, daDatosColumna, "ConsultaTablaColumna_TDC");
        }


        /// <summary>
        /// Lists a table's columns in two display forms and loads them into the "Datos" table of a
        /// new dsDatos.
        /// </summary>
        public void LeerTablaColumna(string Tabla, string Alias)
        {
            IDbCommand dcTablaColumna = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            IDbDataAdapter daTablaColumna = Motor.CrearDataAdapter(dcTablaColumna);

            // Motor.Sql.Concat and Motor.Sql.Cadena produce the provider's concatenation operator
            // and quoted literal. For Tabla "CLIENTE", Alias "C" and column NOMBRE, the row is
            // Tabla = "NOMBRE.CLIENTE" and ColumnaAlias = "C.NOMBRE". The table name is matched
            // exactly, with no Upper.
            dcTablaColumna.CommandText = "Select " + "Columna" + Motor.Sql.Concat() + Motor.Sql.Cadena(".") + Motor.Sql.Concat() + "Tabla as Tabla," +
                                          Motor.Sql.Cadena(Alias + ".") + Motor.Sql.Concat() + "Columna as ColumnaAlias" +
                                          " From TablaColumna_TDC " +
                                          " Where  Tabla=" + Motor.Sql.Cadena(Tabla);
            Motor.CargarDatos(dsDatos, daTablaColumna, "Datos");
            dcTablaColumna.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Builds a filter fragment rather than a full statement. Its text starts with " AND", so
        /// it is meant to be appended after an existing WHERE condition. Nothing is executed here.
        /// </summary>
        public IDbCommand CargarConsultaFiltro(string Modulo, int T_REF)
        {
            IDbCommand dcConsultaFiltro;
            using (dcConsultaFiltro = Motor.CrearCommand(cnBD))
            {
                // Passes only rows whose OPCIONES has every bit of T_REF set. With T_REF 4,
                // OPCIONES 6 gives 6 AND 4 = 4 and passes, while OPCIONES 3 gives 0 and fails.
                dcConsultaFiltro.CommandText += " AND " + Motor.Sql.BitAnd("OPCIONES", T_REF) + "=" + T_REF;
                // Restricts to codes that start with "GC" followed by the module. Modulo "VE"
                // yields LIKE 'GCVE%'.
                dcConsultaFiltro.CommandText += " AND CODCONSULTA LIKE " + Motor.Sql.Cadena("GC" + Modulo + "%");
            }

            return dcConsultaFiltro;
        }

        /// <summary>
        /// Lists queries whose code starts with Modulo, loading a new dsGestorConsulta's
        /// ConsultaFiltro table, which DataSourceConsultaFiltro exposes. Unlike the two-argument
        /// overload, no "GC" prefix is added.
        /// </summary>
        public void CargarConsultaFiltro(string Modulo)
        {
            IDbCommand dcConsultaFiltro = Motor.CrearCommand(cnBD);
            dsGestorConsulta = new GestorConsultaDs();
            IDbDataAdapter daConsultaFiltro = Motor.CrearDataAdapter(dcConsultaFiltro);

            dcConsultaFiltro.CommandText = "Select " +
                                            "CodConsulta," +
                                            "Consulta," +
                                            "Descripcion," +
                                            "FechaCreacion " +
                                            "From Consulta_TDC " +
                                            "where CodConsulta Like " + Motor.Sql.Cadena(Modulo + "%");

            Motor.CargarDatos(dsGestorConsulta, daConsultaFiltro, "ConsultaFiltro");
            dcConsultaFiltro.Dispose();
        }

        /// <summary>
        /// Runs the caller's SQL text exactly as given, so the caller owns its syntax and content.
        /// The rows go into the "CodigoConsulta" table of a new dsDatos.
        /// </summary>
        public void CargarCodigoConsulta(string SqlConsulta)
        {
            IDbCommand dcCodigoConsulta = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            IDbDataAdapter daCodigoConsulta = Motor.CrearDataAdapter(dcCodigoConsulta);

            dcCodigoConsulta.CommandText = SqlConsulta;
            Motor.CargarDatos(dsDatos, daCodigoConsulta, "CodigoConsulta");
            dcCodigoConsulta.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Same listing as LeerTablaColumna, limited to columns that have a parameter type
        /// assigned.
        /// </summary>
        public void LeerTablaColumnaFiltro(string Tabla, string Alias)
        {
            IDbCommand dcTablaColumna = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            IDbDataAdapter daTablaColumna = Motor.CrearDataAdapter(dcTablaColumna);

            dcTablaColumna.CommandText = "Select " + "Columna" + Motor.Sql.Concat() + Motor.Sql.Cadena(".") + Motor.Sql.Concat() + "Tabla as Tabla," +
                                          Motor.Sql.Cadena(Alias + ".") + Motor.Sql.Concat() + "Columna as ColumnaAlias" +
                                          " From TablaColumna_TDC " +
                                          " Where  Tabla=" + Motor.Sql.Cadena(Tabla) +
                                          " and CodParametroTipo is not null";

            Motor.CargarDatos(dsDatos, daTablaColumna, "Datos");
            dcTablaColumna.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Joins RelacionTabla_TDC with TablaConsulta_TDC twice: once as R for the referred table
        /// and once as D for the dependent table. Both must belong to the same query. This yields
        /// each relation's fields together with the alias each table has in that query. Table names
        /// are compared case-insensitively.
        /// </summary>
        public void SelRelacionTablaxTablaReferida(string TablaReferida, string CodConsulta)
        {
            IDbCommand dcRelacionTabla = Motor.CrearCommand(cnBD);
            dsGestorConsulta = new GestorConsultaDs();
            IDbDataAdapter daRelacionTabla = Motor.CrearDataAdapter(dcRelacionTabla);

            dcRelacionTabla.CommandText = "Select " +
                                          "TablaDependiente,CampoDependiente,D. Alias AliasDependiente," +
                                          "TablaReferida, CampoReferido ,R. Alias AliasReferido " +
                                          "from RelacionTabla_TDC,tablaConsulta_TDC R," +
                                          "tablaConsulta_TDC D " +
                                          "where Upper(TablaReferida)=Upper(R.Tabla) " +
                                          "and Upper(R.Tabla)=Upper(" + Motor.Sql.Cadena(TablaReferida) + ") " +
                                          "and R.Codconsulta=" + Motor.Sql.Cadena(CodConsulta) +
                                          " and D.Codconsulta=R.Codconsulta " +
                                          "and Upper(D.Tabla)=Upper(TablaDependiente)";

            Motor.CargarDatos(dsGestorConsulta, daRelacionTabla, "RelacionTabla");
            dcRelacionTabla.Dispose();
            dsGestorConsulta.Dispose();
        }

        /// <summary>
        /// Returns the table behind an alias within a query, considering only rows with TipoTabla
        /// 'A'. An empty string is returned when no row matches.
        /// </summary>
        public string NombreTablaAux(string CodConsulta, string Alias)
        {
            string aux = "Select Tabla From tablaConsulta_TDC " +
                         "Where  CodConsulta=" + Motor.Sql.Cadena(CodConsulta) + " and Alias=" + Motor.Sql.Cadena(Alias) +
                         " and TipoTabla='A'";

            return Motor.LeerEscalar(aux, "").ToString();
        }

        /// <summary>
        /// Uppercases the arguments in C# and the stored columns in SQL, so matching ignores case.
        /// A null Tabla or Columna throws NullReferenceException from ToUpper before any query
        /// runs.
        /// </summary>
        public bool ExisteCampo(string Tabla, string Columna)
        {
            string aux = "Select Columna From TablaColumna_TDC Where " +
                         Motor.Sql.Upper("Tabla") + " = " + Motor.Sql.Cadena(Tabla.ToUpper()) + " and "
                         + Motor.Sql.Upper("Columna") + " = " + Motor.Sql.Cadena(Columna.ToUpper());
            string Resultado = Motor.LeerEscalar(aux, "").ToString();
            // The empty-string default given to LeerEscalar stands for "no such column". A stored
            // column whose value is an empty string would also report false.
            if (Resultado == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Same lookup as ExisteCampo, but the uppercasing is done in SQL on both the stored value
        /// and the literal. An empty string comes back when no match is found.
        /// </summary>
        public string ObtenerParametroTipo(string Tabla, string Columna)
        {
            string aux = " Select CodparametroTipo From TablaColumna_TDC where " + Motor.Sql.Upper("Tabla") + " =" +
                         Motor.Sql.Upper(Motor.Sql.Cadena(Tabla)) + " and " + Motor.Sql.Upper("Columna") + " =" +
                         Motor.Sql.Upper(Motor.Sql.Cadena(Columna));
            return Motor.LeerEscalar(aux, "").ToString();
        }

        /// <summary>
        /// Returns the stored Tipo of a column, or an empty string when the table and column pair
        /// is not catalogued.
        /// </summary>
        public string ObtenerTipoDato(string Tabla, string Columna)
        {
            string aux = " Select Tipo From TablaColumna_TDC where " + Motor.Sql.Upper("Tabla") + " =" +
                         Motor.Sql.Upper(Motor.Sql.Cadena(Tabla)) + " and " + Motor.Sql.Upper("Columna") + " =" +
                         Motor.Sql.Upper(Motor.Sql.Cadena(Columna));

            return Motor.LeerEscalar(aux, "").ToString();
        }

        /// <summary>
        /// Returns the column's configured default value as text, or an empty string when the
        /// column has none recorded.
        /// </summary>
        public string ObtenerValorxDefecto(string Tabla, string Columna)
        {
            string aux = " Select ValorxDefecto From TablaColumna_TDC where " + Motor.Sql.Upper("Tabla") + " =" +
                         Motor.Sql.Upper(Motor.Sql.Cadena(Tabla)) + " and " + Motor.Sql.Upper("Columna") + " =" +
                         Motor.Sql.Upper(Motor.Sql.Cadena(Columna));
            return Motor.LeerEscalar(aux, "").ToString();
        }

        /// <summary>
        /// Inner join with ParametroTipo_TH: a column with no parameter type yields no row. Results
        /// go to the ParametroEntrada table of a new dsGestorConsulta.
        /// </summary>
        public void CargarParametrosEntrada(string Tabla, string Columna)
        {
            IDbCommand dcParametroEntrada = Motor.CrearCommand(cnBD);
            dsGestorConsulta = new GestorConsultaDs();
            IDbDataAdapter daParametroEntrada = Motor.CrearDataAdapter(dcParametroEntrada);

            dcParametroEntrada.CommandText = " Select Tc.Tabla,Columna,Tc.CodParametroTipo,ValorXDefecto,TipoDato,ControlVisual,Pt.Tabla TablaParametro,CodigoCampo,DescripcionCampo,Condicion"
                                             + " From TablaColumna_TDC Tc,ParametroTipo_TH PT "
                                             + " Where Tc.CodParametroTipo = PT.CodParametroTipo "
                                             + " and " + Motor.Sql.Upper("Tc.Tabla") + " =" + Motor.Sql.Upper(Motor.Sql.Cadena(Tabla))
                                             + " and " + Motor.Sql.Upper("Tc.Columna") + " =" + Motor.Sql.Upper(Motor.Sql.Cadena(Columna));
            Motor.CargarDatos(dsGestorConsulta, daParametroEntrada, "ParametroEntrada");
            dcParametroEntrada.Dispose();
            dsGestorConsulta.Dispose();
        }

        /// <summary>
        /// Loads the tables and aliases that make up the given query into the TablaConsulta table
        /// of a new dsGestorConsulta.
        /// </summary>
        public void CargarTablaConsulta_TDC(string CodConsultaBase)
        {
            IDbCommand dcTablaConsulta = Motor.CrearCommand(cnBD);
            dsGestorConsulta = new GestorConsultaDs();
            IDbDataAdapter daTablaConsulta = Motor.CrearDataAdapter(dcTablaConsulta);

            dcTablaConsulta.CommandText = " Select CodConsulta,Tabla,Alias,TipoTabla "
                                          + " From TablaConsulta_TDC"
                                          + " Where CodConsulta=" + Motor.Sql.Cadena(CodConsultaBase);
            Motor.CargarDatos(dsGestorConsulta, daTablaConsulta, "TablaConsulta");
            dcTablaConsulta.Dispose();
            dsGestorConsulta.Dispose();
        }

        /// <summary>
        /// Returns the control kind for a parameter type, or an empty string when the type is
        /// unknown.
        /// </summary>
        public string ObtenerControlVisual(string CodParametroTipo)
        {
            string aux = " Select ControlVisual From ParametroTipo_TH where CodParametroTipo=" + Motor.Sql.Cadena(CodParametroTipo);
            return Motor.LeerEscalar(aux, "").ToString();
        }

        /// <summary>
        /// NombreCampo becomes the selected column name directly, so it must name a real
        /// Consulta_TDC column. A missing row returns DBNull.Value rather than null.
        /// </summary>
        public object CampoConsulta_TDC(string CodConsulta, string NombreCampo)
        {
            string aux = "Select " + NombreCampo + " From Consulta_TDC Where  CodConsulta=" + Motor.Sql.Cadena(CodConsulta);
            return Motor.LeerEscalar(aux, DBNull.Value);
        }

        /// <summary>
        /// Uses its own connection in a using block, so it does not depend on cnBD's state, and the
        /// connection is closed at the end. Rows are added to the current dsGestorConsulta without
        /// replacing it, ordered by CodParametro.
        /// </summary>
        public void CargarParametros(string CodConsulta)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand dcParametroTM = Motor.CrearCommand(cn))
            {
                IDbDataAdapter daMensaje = Motor.CrearDataAdapter(dcParametroTM);

                dcParametroTM.CommandText = "Select CodParametro,Parametro,P.CodParametroTipo,TipoDato,NombreInterno,Obligatorio,Columna from Parametro_TDC P,ParametroTipo_TH PT where P.CodParametroTipo = PT.CodParametroTipo and CodConsulta =" +
                                            Motor.CrearParam(dcParametroTM, "CodConsulta") + " Order by CodParametro";

                Motor.ValorParam(dcParametroTM, "CodConsulta", CodConsulta);
                Motor.CargarDatos(dsGestorConsulta, daMensaje, "Parametro", false);
            }
        }

        /// <summary>
        /// Same pattern as CargarParametros with extra type and control columns, loaded into
        /// ParamEntradaObligatorio.
        /// </summary>
        public void CargarParamEntradaObligatorio(string CodConsulta)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand dcParametroTM = Motor.CrearCommand(cn))
            {
                IDbDataAdapter daMensaje = Motor.CrearDataAdapter(dcParametroTM);

                dcParametroTM.CommandText = "Select CodParametro,Parametro,P.CodParametroTipo,ValorXDefecto,TipoDato,Obligatorio,ControlVisual,Tabla,CodigoCampo,DescripcionCampo,Condicion from Parametro_TDC P,ParametroTipo_TH PT where P.CodParametroTipo = PT.CodParametroTipo and CodConsulta =" +
                                            Motor.CrearParam(dcParametroTM, "CodConsulta") + " Order by CodParametro";

                Motor.ValorParam(dcParametroTM, "CodConsulta", CodConsulta);
                Motor.CargarDatos(dsGestorConsulta, daMensaje, "ParamEntradaObligatorio", false);
            }
        }

        /// <summary>
        /// Reuses dcSel and daDatos. The table name is uppercased in SQL, but the target DataTable
        /// keeps the caller's spelling.
        /// </summary>
        public void CargarDatos2(string Tabla, string Condicion, string sColumnasTM)
        {
            IDbCommand dc = Motor.CrearCommand(cnBD);
            dcSel.CommandText = "SELECT " + sColumnasTM + " FROM " + Tabla.ToUpper();
            // Condicion is appended with no separator, so it must bring its own leading space and
            // WHERE. Tabla "cliente", columns " * " and Condicion " WHERE ID=1" give "SELECT  *
            // FROM CLIENTE WHERE ID=1".
            if (Condicion != "")
                dcSel.CommandText += Condicion;

            if (dsDatos == null)
                dsDatos = new DataSet();
            Motor.CargarDatos(dsDatos, daDatos, Tabla, 30);
        }

        /// <summary>
        /// Runs a caller-built UPDATE and audits it with full before and after snapshots of the
        /// target table. The command text must contain uppercase "UPDATE" followed by a single
        /// space, the table name and another space.
        /// </summary>
        public void EjecutarConsulta(IDbCommand dc)
        {
            string Tabla = "";
            string Condicion = "";
            string JSONInicio = "";
            string JSONFinal = "";
            string comandText = "";
            comandText = dc.CommandText;
            int I = comandText.IndexOf("UPDATE");
            Tabla = comandText.Substring(I + 7, comandText.IndexOf(" ", I + 7) - (I + 7));
            Condicion = "";
            // An empty condition loads every row, so the snapshot covers the whole table, not just
            // the updated rows.
            CargarDatos2(Tabla, Condicion, " * ");
            JSONInicio = this.Motor.Auditoria.SerializarJson(dsDatos.Tables[Tabla]);

            // The update runs between the two snapshots. If it throws, no second snapshot is taken
            // and no audit entry is written.
            Motor.EjecutarNoQuery(dc);

            CargarDatos2(Tabla, Condicion, " * ");
            JSONFinal = this.Motor.Auditoria.SerializarJson(dsDatos.Tables[Tabla]);
            // Audit source "AH" stores the final JSON first, then the initial JSON.
            Motor.Auditoria.Pista("AH", Tabla, "U", JSONFinal, JSONInicio);
        }

        //DataSource
        public GestorConsultaDs.Consulta_TDCDataTable DataSource => dsGestorConsulta.Consulta_TDC;
        /// <summary>
        /// These properties read the current dsGestorConsulta, so their content depends on which
        /// loading method ran last.
        /// </summary>
        public GestorConsultaDs.ConsultaFiltroDataTable DataSourceConsultaFiltro => dsGestorConsulta.ConsultaFiltro;

        /// <summary>
        /// Looked up by name, so these return null when the current dataset has no table with that
        /// name.
        /// </summary>
        public DataTable DataSourceParametroEntrada => dsGestorConsulta.Tables["ParametroEntrada"];

        public DataTable DataSourceRelacionTabla => dsGestorConsulta.Tables["RelacionTabla"];

        public DataTable DataSourceTablaConsulta => dsGestorConsulta.Tables["TablaConsulta"];

        public DataTable DataSourceColumnaTabla => dsGestorConsulta.Tables["TablaColumna_TDC"];

        public DataTable DataSourceColumnasSelect => dsGestorConsulta.Tables["ColumnasSelect"];

        /// <summary>
        /// Fixed column names used as display text and value when the matching table is bound to a
        /// list.
        /// </summary>
        public string DataTextFieldColumnasSelect => "Columna";

        public string DataValueFieldColumnasSelect => "Columna";

        public DataTable DataSourceColumnasOrder => dsGestorConsulta.Tables["ColumnasOrder"];

        public DataTable DataSourceCodiciones => dsGestorConsulta.Tables["Condiciones"];

        public string DataTextFieldCodiciones => "Condicion";

        public string DataValueFieldCodiciones => "Condicion";

        public string DataTextFieldColumnasOrder => "Columna";

        public string DataValueFieldColumnasOrder => "Columna";

        public DataTable DataSourceCodigoConsulta => dsGestorConsulta.Tables["CodigoConsulta"];

        public string DataTextFieldCodigoConsulta => "Codigo";

        public string DataValueFieldCodigoConsulta => "Codigo";

        public DataTable DataSourceParametro => dsGestorConsulta.Tables["Parametro"];

        public DataTable DataSourceParamEntradaObligatorio => dsGestorConsulta.Tables["ParamEntradaObligatorio"];

        /// <summary>
        /// Returns each active module that owns at least one visible table, with DISTINCT removing
        /// duplicates from the join, ordered by module name.
        /// </summary>
        public GestorConsultaDs.MODULO_THDataTable FiltroModulo()
        {
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            dsGestorConsulta = new GestorConsultaDs();
            IDbDataAdapter daFiltro = Motor.CrearDataAdapter(dcFiltro);

            dcFiltro.CommandText = @"
                    SELECT DISTINCT M.CODMODULO, M.MODULO, M.ACTIVO, M.LIC
                    FROM MODULO_TH M
                    INNER JOIN TABLA_TDC T ON T.MODULO = M.CODMODULO
                    WHERE M.ACTIVO = 'S' AND 
                          T.VISIBLE = 'S'
                    ORDER BY M.MODULO";

            Motor.CargarDatos(dsGestorConsulta, daFiltro, "MODULO_TH");
            dcFiltro.Dispose();
            dsGestorConsulta.Dispose();
            return dsGestorConsulta.MODULO_TH;
        }

        /// <summary>
        /// WHERE 1 = 1 lets the optional module filter be added as a plain AND clause.
        /// </summary>
        public GestorConsultaDs.TABLA_TDCDataTable FiltroTabla(string CodModulo)
        {
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            dsGestorConsulta = new GestorConsultaDs();
            IDbDataAdapter daFiltro = Motor.CrearDataAdapter(dcFiltro);

            dcFiltro.CommandText = @"
                    SELECT DISTINCT UPPER(TABLA) TABLA, DESCRIPCION, VISIBLE, MODULO
                    FROM TABLA_TDC
                    WHERE 1 = 1";

            // A null, empty or whitespace CodModulo skips the filter, so every catalogued table is
            // returned. The three-argument CrearParam also sets the value.
            if (!string.IsNullOrWhiteSpace(CodModulo))
            {
                dcFiltro.CommandText += @"
                    AND MODULO = " + Motor.CrearParam(dcFiltro, "CodModulo", CodModulo);
            }

            Motor.CargarDatos(dsGestorConsulta, daFiltro, "TABLA_TDC");
            dcFiltro.Dispose();
            dsGestorConsulta.Dispose();
            return dsGestorConsulta.TABLA_TDC;
        }

        /// <summary>
        /// Reads column name, length and type from ALL_TAB_COLUMNS, Oracle's data dictionary, which
        /// stores unquoted names in upper case. That is why the table name is uppercased.
        /// </summary>
        public GestorConsultaDs.TABLACAMPODataTable FiltroCampo(string Tabla)
        {
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            dsGestorConsulta = new GestorConsultaDs();
            IDbDataAdapter daFiltro = Motor.CrearDataAdapter(dcFiltro);

            dcFiltro.CommandText = @"
                    SELECT COLUMN_NAME NOMBRE, DATA_LENGTH LONGITUD, DATA_TYPE TIPO
                    FROM ALL_TAB_COLUMNS 
                    WHERE TABLE_NAME = UPPER(" + Motor.CrearParam(dcFiltro, "Tabla", Tabla) + @")
                    ORDER BY COLUMN_NAME";

            Motor.CargarDatos(dsGestorConsulta, daFiltro, "TABLACAMPO");
            dcFiltro.Dispose();
            dsGestorConsulta.Dispose();
            return dsGestorConsulta.TABLACAMPO;
        }

        /// <summary>
        /// Only UPPER(TABLA) is uppercased; the bound parameter is compared as given, so a
        /// lower-case argument matches nothing. A blank argument removes the filter and returns the
        /// first catalogued row. An empty result returns null.
        /// </summary>
        public GestorConsultaDs.TABLA_TDCRow SeleccionarTabla(string Tabla)
        {
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            dsGestorConsulta = new GestorConsultaDs();
            IDbDataAdapter daFiltro = Motor.CrearDataAdapter(dcFiltro);

            dcFiltro.CommandText = @"
                    SELECT UPPER(TABLA) TABLA, DESCRIPCION, VISIBLE, MODULO
                    FROM TABLA_TDC
                    WHERE 1 = 1";

            if (!string.IsNullOrWhiteSpace(Tabla))
            {
                dcFiltro.CommandText += @"
                    AND UPPER(TABLA) = " + Motor.CrearParam(dcFiltro, "Tabla", Tabla);
            }

            Motor.CargarDatos(dsGestorConsulta, daFiltro, "TABLA_TDC");
            dcFiltro.Dispose();
            dsGestorConsulta.Dispose();
            return dsGestorConsulta.TABLA_TDC.FirstOrDefault();
        }

        /// <summary>
        /// Inserts a fully specified query with weight PESO through dcInsConsulta2, without needing
        /// a base row. The permission checked is "U", and the audit records "I".
        /// </summary>
        public void InsertarConsulta(string CodConsulta, string Consulta, string Descripcion, string Usuario, string TextoSelect, string TextoFrom, string TextoWhere, string TextoOrderBy, string CodConsultaBase, decimal Opciones, decimal Peso)
        {
            string sCriterio = " CodConsulta=" + CodConsulta;
            Motor.Seguridad.Permiso("Consulta_TDC", "U");
            Motor.ValorParam(dcInsConsulta2, "CodConsulta", CodConsulta);
            Motor.ValorParam(dcInsConsulta2, "Consulta", Consulta);
            Motor.ValorParam(dcInsConsulta2, "Descripcion", Descripcion);
            Motor.ValorParam(dcInsConsulta2, "Usuario", Usuario);
            Motor.ValorParam(dcInsConsulta2, "TextoSelect", TextoSelect);
            Motor.ValorParam(dcInsConsulta2, "TextoFrom", TextoFrom);
            Motor.ValorParam(dcInsConsulta2, "TextoWhere", TextoWhere);
            Motor.ValorParam(dcInsConsulta2, "TextoOrderBy", TextoOrderBy);
            Motor.ValorParam(dcInsConsulta2, "CodConsultaBase", CodConsultaBase);
            Motor.ValorParam(dcInsConsulta2, "Opciones", Opciones);
            Motor.ValorParam(dcInsConsulta2, "PESO", Peso);
            Motor.EjecutarNoQuery(dcInsConsulta2);
            Motor.Auditoria.Pista("GC", "Consulta_TDC", "I", sCriterio);
        }

        /// <summary>
        /// Adds a connection variant under the pair (CodConsulta, CodConexion). As with the other
        /// inserts, permission "U" is checked and "I" is audited.
        /// </summary>
        public void InsertarConsultaConexion(string CodConsulta, string CodConexion, string Consulta, string TextoSelect, string TextoFrom, string TextoWhere, string TextoOrderBy, string TextoGroupBy)
        {
            string sCriterio = " CodConsulta=" + CodConsulta + ", CodConexion=" + CodConexion;
            Motor.Seguridad.Permiso("CONSULTACONEXION_TDC", "U");
            Motor.ValorParam(dcInsConsultaConexion, "CODCONSULTA", CodConsulta);
            Motor.ValorParam(dcInsConsultaConexion, "CODCONEXION", CodConexion);
            Motor.ValorParam(dcInsConsultaConexion, "CONSULTA", Consulta);
            Motor.ValorParam(dcInsConsultaConexion, "TEXTOSELECT", TextoSelect);
            Motor.ValorParam(dcInsConsultaConexion, "TEXTOFROM", TextoFrom);
            Motor.ValorParam(dcInsConsultaConexion, "TEXTOWHERE", TextoWhere);
            Motor.ValorParam(dcInsConsultaConexion, "TEXTOORDERBY", TextoOrderBy);
            Motor.ValorParam(dcInsConsultaConexion, "TEXTOGROUPBY", TextoGroupBy);
            Motor.EjecutarNoQuery(dcInsConsultaConexion);
            Motor.Auditoria.Pista("GC", "CONSULTACONEXION_TDC", "I", sCriterio);
        }
    }
}
