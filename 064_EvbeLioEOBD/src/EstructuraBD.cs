/*
 * Reads and writes organisational structures in Estructura_TEO and queries their dependency tree
 * in Dependencia_TEO, all through the Motor inherited from BaseBD. Insert, update and the select
 * of one structure use commands prepared once in the constructor on one shared connection, and
 * each call only sets parameter values; every other query builds its own command per call. The
 * write methods check a permission before executing and record an audit trail after the statement.
 * Some results come back as DataTables, others are stored in the shared dsEstructura DataSet under
 * the names Estructura_TEO, Cargos and Menu, which the properties read back, so the loading call
 * must come before the read. The CargarFiltro methods return only ' AND ...' condition fragments
 * with their parameters, for a caller to append to its own query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.EO.Modelo;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Consultas sobre Estructura_TEO. La descripcion, fechas, acto administrativo y observaciones de la estructura
    /// estan en su dependencia raiz (Dependencia_TEO con el mismo codigo), que EstructuraUC escribe con DependenciaBD.
    /// </summary>
    public class EstructuraBD : BaseBD
    {
        /// <summary>
        /// Holds tables by name across calls: Seleccionar loads Estructura_TEO, Cosultar_Cargo
        /// replaces Cargos and CargarDatos replaces Menu, and the DataSource properties and Menu
        /// read the last loaded data.
        /// </summary>
        private DataSet dsEstructura;
        /// <summary>
        /// Prepared with their placeholders in the constructor; Insertar, Actualizar and
        /// Seleccionar only set values, so each call overwrites the values left by the previous
        /// one.
        /// </summary>
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcSel;
        /// <summary>
        /// The one connection handed to every command this class creates, whether prepared or built
        /// per call.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Adapter over dcSel, so Seleccionar always runs the by-code select with whatever value
        /// was last set.
        /// </summary>
        IDbDataAdapter daDatos;

        /// <summary>
        /// Each CrearParam call adds the named parameter to its command and returns the placeholder
        /// spliced into the SQL, so the names later passed to ValorParam must match these exactly.
        /// </summary>
        public EstructuraBD(Motor MotorBD) : base(MotorBD)
        {
            dsEstructura = new DataSet("EstructuraDS");
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcIns.CommandText = "Insert into Estructura_TEO(CodEstructura,CodEstructuraTipo,CodArbolFormato,Estado,Presupuesto,CodAlterno) values(" + this.Motor.CrearParam(dcIns, "CodEstructura") + "," + this.Motor.CrearParam(dcIns, "CodEstructuraTipo") + "," + this.Motor.CrearParam(dcIns, "CodArbolFormato") + "," + this.Motor.CrearParam(dcIns, "Estado") + "," + this.Motor.CrearParam(dcIns, "Presupuesto") + "," + this.Motor.CrearParam(dcIns, "CodAlterno") + ")";
            dcUpd.CommandText = "Update Estructura_TEO set CodEstructuraTipo=" + this.Motor.CrearParam(dcUpd, "CodEstructuraTipo") + ",CodArbolFormato=" + this.Motor.CrearParam(dcUpd, "CodArbolFormato") + ",Estado=" + this.Motor.CrearParam(dcUpd, "Estado") + ",Presupuesto=" + this.Motor.CrearParam(dcUpd, "Presupuesto") + ",CodAlterno=" + this.Motor.CrearParam(dcUpd, "CodAlterno") + " where CodEstructura=" + this.Motor.CrearParam(dcUpd, "CodEstructura");
            // Column order is the one EstructuraUC.Cargar_Estructura reads by position.
            dcSel.CommandText = "Select D.Dependencia Estructura,E.CodEstructuraTipo,E.CodArbolFormato,E.Estado,E.Presupuesto,D.FechaIni,D.FechaFin,D.CodActoAdministrativo,D.ActoAdministrativoFecha,D.ActoAdministrativoNumero,D.Obs,E.CodAlterno" +
                " from Estructura_TEO E left join Dependencia_TEO D on D.CodDependencia = E.CodEstructura where E.CodEstructura=" + this.Motor.CrearParam(dcSel, "CodEstructura");
        }

        /// <summary>
        /// When disposing, releases the connection, the DataSet and the three prepared commands;
        /// the fields are set to null on both paths before the base class runs its own Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsEstructura.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsEstructura = null;
            dcIns = null;
            dcUpd = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        public void Insertar(string CodEstructura, decimal CodEstructuraTipo, decimal CodArbolFormato, string Estado, decimal Presupuesto, object CodAlterno)
        {
            // Built from every argument before the permission check; CodAlterno must not be null
            // because ToString() is called on it here, while DBNull.Value gives an empty text.
            string sPista = " CodEstructura=" + CodEstructura + " CodEstructuraTipo=" + CodEstructuraTipo.ToString() + " CodArbolFormato=" + CodArbolFormato.ToString() + " Estado=" + Estado + " Presupuesto=" + Presupuesto.ToString() + " CodAlterno=" + CodAlterno.ToString();
            // Checked before any parameter value is set, so nothing has been changed on dcIns if
            // this step stops the call.
            Motor.Seguridad.Permiso("Estructura", "I");
            Motor.ValorParam(dcIns, "CodEstructura", CodEstructura);
            Motor.ValorParam(dcIns, "CodEstructuraTipo", CodEstructuraTipo);
            Motor.ValorParam(dcIns, "CodArbolFormato", CodArbolFormato);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "Presupuesto", Presupuesto);
            Motor.ValorParam(dcIns, "CodAlterno", CodAlterno);
            // If the insert throws, the Pista call below is not reached, so no trail entry is
            // written for a statement that failed.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("EO", "Estructura", "I", sPista);
        }

        public void Actualizar(string CodEstructura, decimal CodEstructuraTipo, decimal CodArbolFormato, string Estado, decimal Presupuesto, object CodAlterno)
        {
            // Same trail text as Insertar; CodEstructura only feeds the where clause, so a
            // structure's code cannot be changed through this method.
            string sPista = " CodEstructura=" + CodEstructura + " CodEstructuraTipo=" + CodEstructuraTipo.ToString() + " CodArbolFormato=" + CodArbolFormato.ToString() + " Estado=" + Estado + " Presupuesto=" + Presupuesto.ToString() + " CodAlterno=" + CodAlterno.ToString();
            Motor.Seguridad.Permiso("Estructura", "U");
            Motor.ValorParam(dcUpd, "CodEstructuraTipo", CodEstructuraTipo);
            Motor.ValorParam(dcUpd, "CodArbolFormato", CodArbolFormato);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "Presupuesto", Presupuesto);
            Motor.ValorParam(dcUpd, "CodAlterno", CodAlterno);
            // A code with no row makes the update match nothing and leaves the table unchanged.
            Motor.ValorParam(dcUpd, "CodEstructura", CodEstructura);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("EO", "Estructura", "U", sPista);
        }

        public void Seleccionar(string CodEstructura)
        {
            Motor.ValorParam(dcSel, "CodEstructura", CodEstructura);
            // Passes the shared DataSet and adapter with the table name Estructura_TEO, which is
            // the name DataSourceEstructura reads back.
            Motor.CargarDatos(dsEstructura, daDatos, "Estructura_TEO");
        }

        /// <summary>
        /// Condicion del filtro de estructuras (columnas CODESTRUCTURA y DEPENDENCIA de la grilla).
        /// </summary>
        public IDbCommand CargarFiltro(string CodEstructura, string Descripcion)
        {
            // CommandText starts empty and each non-blank argument appends one ' AND ...'
            // fragment, so with both arguments blank the returned command has no text and no
            // parameters.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                if (!String.IsNullOrWhiteSpace(CodEstructura))
                    Comando.CommandText += " AND CODESTRUCTURA = " + Motor.CrearParam(Comando, "CODESTRUCTURA", CodEstructura);

                if (!String.IsNullOrWhiteSpace(Descripcion))
                    Comando.CommandText += " AND " + Motor.Sql.DividirParaLike(Descripcion.ToUpper(), "DEPENDENCIA", Comando);

                return Comando;
            }
        }

        /// <summary>
        /// True cuando el codigo ya esta en Estructura_TEO.
        /// </summary>
        public bool consultar_Estructura(string CodEstructura)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "Select Count(*) from Estructura_TEO where CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                // Any count of one or more gives true, so a code that appears more than once still
                // reads as existing.
                return Convert.ToDecimal(Motor.LeerEscalar(Comando, 0)) > 0;
            }
        }

        /// <summary>
        /// True cuando alguna estructura esta activa (Estado 'A').
        /// </summary>
        public bool ExisteEstructuraActiva()
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // The state is a literal here, so no parameter is added and the count covers the
                // whole table.
                Comando.CommandText = "Select Count(*) from Estructura_TEO where Estado = 'A'";
                return Convert.ToDecimal(Motor.LeerEscalar(Comando, 0)) > 0;
            }
        }

        /// <summary>
        /// True cuando otra estructura, distinta de CodEstructura, esta activa.
        /// </summary>
        public bool ExisteEstructuraActiva(string CodEstructura)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Example: with 01 in state 'A' and 02 in state 'P', this overload called with
                // "01" counts 0 and returns false, while the overload without an argument counts 1
                // and returns true.
                Comando.CommandText = "Select Count(*) from Estructura_TEO where Estado = 'A' and CodEstructura <> " + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                return Convert.ToDecimal(Motor.LeerEscalar(Comando, 0)) > 0;
            }
        }

        /// <summary>
        /// Borra la estructura (Estructura_TEO); sus dependencias las borra DependenciaBD.
        /// </summary>
        public void Borrar(string CodEstructura)
        {
            string sPista = " CodEstructura=" + CodEstructura;
            // The permission is checked before the delete command is even built, and the trail
            // below is written only after the delete has run.
            Motor.Seguridad.Permiso("Estructura", "D");
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "Delete from Estructura_TEO where CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                Motor.EjecutarNoQuery(Comando);
            }
            Motor.Auditoria.Pista("EO", "Estructura", "D", sPista);
        }

        /// <summary>
        /// Estado de la estructura: 'A' activa, 'P' proyectada, 'I' inactiva.
        /// </summary>
        private bool TieneEstado(string CodEstructura, string Estado)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Both the code and the state must match, so a code that does not exist gives
                // false for every state.
                Comando.CommandText = "Select Count(*) from Estructura_TEO where CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura) + " and Estado=" + Motor.CrearParam(Comando, "Estado", Estado);
                return Convert.ToDecimal(Motor.LeerEscalar(Comando, 0)) > 0;
            }
        }

        public bool EsEstructuraActiva(string CodEstructura)
        {
            // Only 'A' and 'P' have wrappers; a check for 'I' goes through TieneEstado, which is
            // private.
            return TieneEstado(CodEstructura, "A");
        }

        public bool EsEstructuraProyectada(string CodEstructura)
        {
            return TieneEstado(CodEstructura, "P");
        }

        /// <summary>
        /// Columna ACTIVA ('S'/'N') de la dependencia.
        /// </summary>
        public DataTable EstaActivo(string CodDependencia)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // The returned table has no rows when the dependency does not exist, so reading
                // the first row needs a row-count check.
                Comando.CommandText = "Select Activa ACTIVA from Dependencia_TEO where CodDependencia=" + Motor.CrearParam(Comando, "CodDependencia", CodDependencia);
                return Motor.CargarDatos(Comando);
            }
        }

        /// <summary>
        /// Estructuras (CodEstructura, Estructura: nombre de su dependencia raiz, Estado); todas cuando CodEstructura es null.
        /// </summary>
        public DataTable DataEstructura(string CodEstructura)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // The left join keeps structures that have no root dependency, with a null in the
                // Estructura column.
                Comando.CommandText = "Select E.CodEstructura,D.Dependencia Estructura,E.Estado from Estructura_TEO E left join Dependencia_TEO D on D.CodDependencia = E.CodEstructura";
                // Only null skips the filter; an empty string still filters, on the code ''.
                if (CodEstructura != null)
                    Comando.CommandText += " where E.CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                Comando.CommandText += " order by E.CodEstructura";
                return Motor.CargarDatos(Comando);
            }
        }

        /// <summary>
        /// Columnas del arbol de dependencias; HIJOS es la cantidad de dependencias cuyo padre es la fila.
        /// </summary>
        private const string sColumnasArbol = "D.CodDependencia CODDEPENDENCIA,D.Dependencia DEPENDENCIA,D.CodPadre CODPADRE,D.Nivel NIVEL,D.EsGrupo ESGRUPO,D.Activa ACTIVA,D.CodAlterno CODALTERNO";
        /// <summary>
        /// Correlated subquery run for each row: it counts every Dependencia_TEO row whose CodPadre
        /// equals that row's code, and the CAST gives HIJOS a fixed NUMERIC(10) type.
        /// </summary>
        private const string sColumnaHijos = ",CAST((Select Count(*) from Dependencia_TEO H where H.CodPadre = D.CodDependencia) AS NUMERIC(10)) HIJOS";

        public decimal CantidadDependencias(string CodEstructura)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "Select Count(*) from Dependencia_TEO where CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                // Returned as decimal, while CantidadHijos converts its count to int.
                return Convert.ToDecimal(Motor.LeerEscalar(Comando, 0));
            }
        }

        public int CantidadHijos(string CodDependencia, string CodEstructura)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Counts only direct children, matched by CodPadre within the same structure;
                // grandchildren are not included.
                Comando.CommandText = "Select Count(*) from Dependencia_TEO where CodPadre=" + Motor.CrearParam(Comando, "CodPadre", CodDependencia) + " and CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                return Convert.ToInt32(Motor.LeerEscalar(Comando, 0));
            }
        }

        /// <summary>
        /// Pagina dPagina (desde 1) de ItemsxPagina dependencias de la estructura, en orden de codigo.
        /// </summary>
        public DataTable DataDependencias(string CodEstructura, decimal dPagina, decimal ItemsxPagina)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Row numbers are assigned in the inner select because a window function cannot be
                // filtered in the same select. Example: dPagina 3 with ItemsxPagina 10 sets Desde
                // 20 and Hasta 30 and returns rows 21 to 30; dPagina 0 gives Hasta 0, so the page
                // is empty.
                Comando.CommandText = "Select * from (Select " + sColumnasArbol + sColumnaHijos + ",ROW_NUMBER() OVER (ORDER BY D.CodDependencia) FILA from Dependencia_TEO D where D.CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura) + ") T" +
                    " where FILA > " + Motor.CrearParam(Comando, "Desde", (dPagina - 1) * ItemsxPagina) + " and FILA <= " + Motor.CrearParam(Comando, "Hasta", dPagina * ItemsxPagina) + " order by FILA";
                return Motor.CargarDatos(Comando);
            }
        }

        /// <summary>
        /// Dependencias de la estructura; con ParentId, esa dependencia y sus hijas (la dependencia primero, pues su codigo
        /// es prefijo del de sus hijas); con Nivel, solo hasta ese nivel.
        /// </summary>
        public DataTable DataDependencias(string CodEstructura, string ParentId = null, int? Nivel = null)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "Select " + sColumnasArbol + sColumnaHijos + " from Dependencia_TEO D where D.CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                // Adds the dependency itself and its direct children only; deeper levels need
                // further calls, for example to DataDependenciasHijas.
                if (ParentId != null)
                    Comando.CommandText += " and (D.CodDependencia=" + Motor.CrearParam(Comando, "CodDependencia", ParentId) + " or D.CodPadre=" + Motor.CrearParam(Comando, "CodPadre", ParentId) + ")";
                // The bound is inclusive: Nivel 2 keeps levels 1 and 2 when levels start at 1, and
                // a null Nivel adds no condition.
                if (Nivel != null)
                    Comando.CommandText += " and D.Nivel<=" + Motor.CrearParam(Comando, "Nivel", Nivel.Value);
                Comando.CommandText += " order by D.CodDependencia";
                return Motor.CargarDatos(Comando);
            }
        }

        /// <summary>
        /// La dependencia raiz (mismo codigo que la estructura) y sus hijas.
        /// </summary>
        public DataTable DataRaiz(string CodEstructura)
        {
            // The root dependency carries the structure's own code, so the code serves as ParentId
            // and brings the root plus its first level.
            return DataDependencias(CodEstructura, CodEstructura);
        }

        public DataTable DataDependenciasHijas(string CodEstructura, string CodPadre)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Returns only direct children of CodPadre within the structure, in code order,
                // each with its HIJOS count so a tree can tell which nodes expand.
                Comando.CommandText = "Select " + sColumnasArbol + sColumnaHijos + " from Dependencia_TEO D where D.CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura) +
                    " and D.CodPadre=" + Motor.CrearParam(Comando, "CodPadre", CodPadre) + " order by D.CodDependencia";
                return Motor.CargarDatos(Comando);
            }
        }

        /// <summary>
        /// Dependencias de la estructura que cumplen todas las condiciones (cada una con sus parametros; los null se saltan).
        /// La paginacion la hace EstructuraPrc en memoria, por eso dPagina, ItemsxPagina y esReglas no cambian la consulta.
        /// </summary>
        public DataTable BusquedaDependencias(string CodEstructura, List<ParametroConsulta> Parametros, decimal dPagina = 0, decimal ItemsxPagina = 0, bool esReglas = false)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Uses only sColumnasArbol, so unlike the other tree queries the result has no
                // HIJOS column.
                Comando.CommandText = "Select " + sColumnasArbol + " from Dependencia_TEO D where D.CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                foreach (ParametroConsulta Parametro in Parametros)
                {
                    // Each Condition is appended as raw SQL text, so its placeholders must be the
                    // ones created for the parameters listed in the same entry; an empty list
                    // returns every dependency of the structure.
                    Comando.CommandText += " and " + Parametro.Condition;
                    // A null list adds no parameters, and null entries inside the list are
                    // skipped.
                    if (Parametro.parametros != null)
                        foreach (var Param in Parametro.parametros)
                            if (Param != null)
                                Comando.Parameters.Add(Param);
                }
                Comando.CommandText += " order by D.CodDependencia";
                DataTable Datos = Motor.CargarDatos(Comando);
                // Los parametros de los llamadores se sueltan para poder usarlos en otra consulta.
                Comando.Parameters.Clear();
                return Datos;
            }
        }

        /// <summary>
        /// Cargos de la dependencia (CodCargoEmpresa, CargoEmpresa, Consecutivo).
        /// </summary>
        public DataTable DataCargos(string CodDependencia)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // The inner join drops any CargoDependencia_TEO row whose CodCargoEmpresa has no
                // match in CargoEmpresa_TPP; rows sharing a position are ordered by Consecutivo.
                Comando.CommandText = "Select CD.CodCargoEmpresa,CE.CargoEmpresa,CD.Consecutivo from CargoDependencia_TEO CD, CargoEmpresa_TPP CE where CE.CodCargoEmpresa = CD.CodCargoEmpresa and CD.CodDependencia=" + Motor.CrearParam(Comando, "CodDependencia", CodDependencia) + " order by CD.CodCargoEmpresa,CD.Consecutivo";
                return Motor.CargarDatos(Comando);
            }
        }

        public void Cosultar_Cargo(string CodDependencia)
        {
            // Each call runs a fresh query, then stores the result in the shared DataSet under the
            // name Cargos.
            DataTable Cargos = DataCargos(CodDependencia);
            Cargos.TableName = "Cargos";
            // A DataSet cannot hold two tables with the same name, so the previous Cargos table is
            // removed before the new one is added.
            if (dsEstructura.Tables.Contains("Cargos"))
                dsEstructura.Tables.Remove("Cargos");
            dsEstructura.Tables.Add(Cargos);
        }

        public DataTable DataSourceCargos
        {
            get
            {
                // The indexer returns null until Cosultar_Cargo has run once on this instance.
                return dsEstructura.Tables["Cargos"];
            }
        }

        /// <summary>
        /// Menu del arbol: la dependencia y sus descendientes (codigo con su prefijo) hasta el nivel siguiente a Nivel;
        /// NombreNodo es codigo y nombre.
        /// </summary>
        public void CargarDatos(string CodigoDependencia, decimal Nivel)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // The LIKE prefix brings the dependency and every code that starts with it, and a
                // null CodigoDependencia becomes '%', which matches all codes. Nivel 2 allows up
                // to level 3; NombreNodo joins the code, a space and the name.
                Comando.CommandText = "Select CodDependencia,Dependencia,CodPadre,Nivel,CodDependencia " + Motor.Sql.Concat() + " ' ' " + Motor.Sql.Concat() + " Dependencia NombreNodo from Dependencia_TEO" +
                    " where CodDependencia like " + Motor.CrearParam(Comando, "CodDependencia", (CodigoDependencia ?? "") + "%") + " and Nivel<=" + Motor.CrearParam(Comando, "Nivel", Nivel + 1) + " order by CodDependencia";
                DataTable Datos = Motor.CargarDatos(Comando);
                Datos.TableName = "Menu";
                // The previous Menu table is removed first, for the same reason as Cargos.
                if (dsEstructura.Tables.Contains("Menu"))
                    dsEstructura.Tables.Remove("Menu");
                dsEstructura.Tables.Add(Datos);
            }
        }

        public DataTable Menu
        {
            get
            {
                // Before CargarDatos has run, an empty table with the same column names is added,
                // so binding to Menu never gets null.
                if (!dsEstructura.Tables.Contains("Menu"))
                    dsEstructura.Tables.Add(new DataTable("Menu") { Columns = { { "CodDependencia", typeof(string) }, { "Dependencia", typeof(string) }, { "CodPadre", typeof(string) }, { "Nivel", typeof(decimal) }, { "NombreNodo", typeof(string) } } });
                return dsEstructura.Tables["Menu"];
            }
        }

        /// <summary>
        /// Condicion del filtro de dependencias: codigo, descripcion, hasta el nivel Nivel (0: todos) y estado de su estructura.
        /// </summary>
        public IDbCommand CargarFiltroDependencia(string CodigoDependecia, string Descripcion, int Nivel, string EstadoEstructura)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                if (!String.IsNullOrWhiteSpace(CodigoDependecia))
                    Comando.CommandText += " AND CODDEPENDENCIA = " + Motor.CrearParam(Comando, "CODDEPENDENCIA", CodigoDependecia);

                if (!String.IsNullOrWhiteSpace(Descripcion))
                    Comando.CommandText += " AND " + Motor.Sql.DividirParaLike(Descripcion.ToUpper(), "DEPENDENCIA", Comando);

                // Zero or a negative Nivel adds no level condition.
                if (Nivel > 0)
                    Comando.CommandText += " AND NIVEL <= " + Motor.CrearParam(Comando, "NIVEL", Nivel);

                if (!String.IsNullOrWhiteSpace(EstadoEstructura))
                    Comando.CommandText += " AND CODESTRUCTURA IN (Select CodEstructura from Estructura_TEO where Estado = " + Motor.CrearParam(Comando, "ESTADO", EstadoEstructura) + ")";

                return Comando;
            }
        }

        /// <summary>
        /// Condicion del filtro de cargos de una dependencia.
        /// </summary>
        public IDbCommand CargarFiltroCargo(string CodigoDependecia)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // The condition is always added; no blank check runs on the code here, unlike the
                // other filters.
                Comando.CommandText += " AND CODDEPENDENCIA = " + Motor.CrearParam(Comando, "CODDEPENDENCIA", CodigoDependecia);
                return Comando;
            }
        }

        /// <summary>
        /// Campos del filtro de la consulta CodConsulta (CODIGOCAMPO, DESCRIPCIONCAMPO, TIPODATO), de sus parametros.
        /// </summary>
        public DataTable ParametrosFiltro(string CodConsulta)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // The inner join keeps only parameters whose type exists in ParametroTipo_TH; the
                // rows follow the order of P.CodParametro.
                Comando.CommandText = "Select PT.CodigoCampo CODIGOCAMPO,PT.DescripcionCampo DESCRIPCIONCAMPO,PT.TipoDato TIPODATO from Parametro_TDC P,ParametroTipo_TH PT where P.CodParametroTipo = PT.CodParametroTipo and P.CodConsulta=" + Motor.CrearParam(Comando, "CodConsulta", CodConsulta) + " order by P.CodParametro";
                return Motor.CargarDatos(Comando);
            }
        }

        public DataTable DataSourceEstructura
        {
            get
            {
                // Null until a table with this name is in the DataSet; Seleccionar is the method
                // that loads it under that name.
                return dsEstructura.Tables["Estructura_TEO"];
            }
        }
    }
}
