/*
 * Carries web menu data as a typed DataSet with two tables. MenuWeb_TH is a wide table with
 * seventeen columns for each entry, and Menu is a two-column table of text and Url pairs. The
 * DataSet constructor creates both tables and registers them under different names. It declares no
 * relation or constraint, so CodMenuWebPadre values are never checked against CodMenuWeb and the
 * two tables stay independent. Each typed row caches its owning table and reads and writes cells
 * through that table's column fields. Menu is the only table with an add method that builds and
 * attaches a row from its values in one call.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado MenuWebDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class MenuWebDs : DataSet
    {
        /// <summary>
        /// Both tables are built in the constructor, MenuWeb_TH first, so Tables[0] is MenuWeb_TH
        /// and Tables[1] is Menu.
        /// </summary>
        private MenuWeb_THDataTable tablaMenuWeb_TH;
        private MenuDataTable tablaMenu;

        public MenuWebDs()
        {
            this.DataSetName = "MenuWebDs";
            this.tablaMenuWeb_TH = new MenuWeb_THDataTable();
            this.Tables.Add(this.tablaMenuWeb_TH);
            this.tablaMenu = new MenuDataTable();
            this.Tables.Add(this.tablaMenu);
        }

        public MenuWeb_THDataTable MenuWeb_TH
        {
            get { return this.tablaMenuWeb_TH; }
        }

        public MenuDataTable Menu
        {
            get { return this.tablaMenu; }
        }

        [Serializable]
        public partial class MenuWeb_THDataTable : TypedTableBase<MenuWeb_THRow>
        {
            private DataColumn columnaCodMenuWeb;
            private DataColumn columnaMenuWeb;
            private DataColumn columnaImgNormal;
            private DataColumn columnaImgCandidato;
            private DataColumn columnaImgSeleccionado;
            private DataColumn columnaExpandible;
            private DataColumn columnaCodMenuWebPadre;
            private DataColumn columnaUrl;
            private DataColumn columnaOrden;
            private DataColumn columnaNivel;
            private DataColumn columnaActivo;
            private DataColumn columnaTip;
            private DataColumn columnaModulo;
            private DataColumn columnaObjeto;
            private DataColumn columnaPermiso;
            private DataColumn columnaEsPadre;
            private DataColumn columnaICONO;

            /// <summary>
            /// Columns are added in declaration order, so CodMenuWeb is index 0 and ICONO is index
            /// 16. Only Orden and Nivel are decimal. All the others are strings, including
            /// Expandible, Activo and EsPadre, which hold text rather than bool.
            /// </summary>
            public MenuWeb_THDataTable()
            {
                this.TableName = "MenuWeb_TH";
                this.columnaCodMenuWeb = new DataColumn("CodMenuWeb", typeof(string));
                this.Columns.Add(this.columnaCodMenuWeb);
                this.columnaMenuWeb = new DataColumn("MenuWeb", typeof(string));
                this.Columns.Add(this.columnaMenuWeb);
                this.columnaImgNormal = new DataColumn("ImgNormal", typeof(string));
                this.Columns.Add(this.columnaImgNormal);
                this.columnaImgCandidato = new DataColumn("ImgCandidato", typeof(string));
                this.Columns.Add(this.columnaImgCandidato);
                this.columnaImgSeleccionado = new DataColumn("ImgSeleccionado", typeof(string));
                this.Columns.Add(this.columnaImgSeleccionado);
                this.columnaExpandible = new DataColumn("Expandible", typeof(string));
                this.Columns.Add(this.columnaExpandible);
                this.columnaCodMenuWebPadre = new DataColumn("CodMenuWebPadre", typeof(string));
                this.Columns.Add(this.columnaCodMenuWebPadre);
                this.columnaUrl = new DataColumn("Url", typeof(string));
                this.Columns.Add(this.columnaUrl);
                // Orden and Nivel are the decimal columns, so their row properties unbox, and a
                // DBNull cell in either one throws on read.
                this.columnaOrden = new DataColumn("Orden", typeof(decimal));
                this.Columns.Add(this.columnaOrden);
                this.columnaNivel = new DataColumn("Nivel", typeof(decimal));
                this.Columns.Add(this.columnaNivel);
                this.columnaActivo = new DataColumn("Activo", typeof(string));
                this.Columns.Add(this.columnaActivo);
                this.columnaTip = new DataColumn("Tip", typeof(string));
                this.Columns.Add(this.columnaTip);
                this.columnaModulo = new DataColumn("Modulo", typeof(string));
                this.Columns.Add(this.columnaModulo);
                this.columnaObjeto = new DataColumn("Objeto", typeof(string));
                this.Columns.Add(this.columnaObjeto);
                this.columnaPermiso = new DataColumn("Permiso", typeof(string));
                this.Columns.Add(this.columnaPermiso);
                this.columnaEsPadre = new DataColumn("EsPadre", typeof(string));
                this.Columns.Add(this.columnaEsPadre);
                this.columnaICONO = new DataColumn("ICONO", typeof(string));
                this.Columns.Add(this.columnaICONO);
            }

            protected MenuWeb_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodMenuWebColumn
            {
                get { return this.columnaCodMenuWeb; }
            }

            public DataColumn MenuWebColumn
            {
                get { return this.columnaMenuWeb; }
            }

            public DataColumn ImgNormalColumn
            {
                get { return this.columnaImgNormal; }
            }

            public DataColumn ImgCandidatoColumn
            {
                get { return this.columnaImgCandidato; }
            }

            public DataColumn ImgSeleccionadoColumn
            {
                get { return this.columnaImgSeleccionado; }
            }

            public DataColumn ExpandibleColumn
            {
                get { return this.columnaExpandible; }
            }

            public DataColumn CodMenuWebPadreColumn
            {
                get { return this.columnaCodMenuWebPadre; }
            }

            public DataColumn UrlColumn
            {
                get { return this.columnaUrl; }
            }

            public DataColumn OrdenColumn
            {
                get { return this.columnaOrden; }
            }

            public DataColumn NivelColumn
            {
                get { return this.columnaNivel; }
            }

            public DataColumn ActivoColumn
            {
                get { return this.columnaActivo; }
            }

            public DataColumn TipColumn
            {
                get { return this.columnaTip; }
            }

            public DataColumn ModuloColumn
            {
                get { return this.columnaModulo; }
            }

            public DataColumn ObjetoColumn
            {
                get { return this.columnaObjeto; }
            }

            public DataColumn PermisoColumn
            {
                get { return this.columnaPermiso; }
            }

            public DataColumn EsPadreColumn
            {
                get { return this.columnaEsPadre; }
            }

            public DataColumn ICONOColumn
            {
                get { return this.columnaICONO; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the raw row at that position; the index must be between 0 and Count - 1.
            /// </summary>
            public MenuWeb_THRow this[int index]
            {
                get { return (MenuWeb_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// All seventeen cells of the new detached row start as DBNull. Set every property that
            /// will later be read, because ICONO is the only column this row can test for null.
            /// </summary>
            public MenuWeb_THRow NewMenuWeb_THRow()
            {
                return (MenuWeb_THRow)this.NewRow();
            }

            /// <summary>
            /// Adds a row built with NewMenuWeb_THRow; a row that already belongs to a table makes
            /// Rows.Add throw ArgumentException.
            /// </summary>
            public void AddMenuWeb_THRow(MenuWeb_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Used by the base class when it needs a new table of the same shape, as in Clone or
            /// Copy.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new MenuWeb_THDataTable();
            }

            /// <summary>
            /// Makes the base NewRow produce MenuWeb_THRow instances, which the casts in this table
            /// rely on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MenuWeb_THRow(builder);
            }

            /// <summary>
            /// Reports MenuWeb_THRow to the base DataTable as the row class of this table.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(MenuWeb_THRow);
            }
        }

        public partial class MenuWeb_THRow : DataRow
        {
            private MenuWeb_THDataTable tabla;

            /// <summary>
            /// The builder binds the row to its table before this runs, so the cast to
            /// MenuWeb_THDataTable matches the table that created it.
            /// </summary>
            internal MenuWeb_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (MenuWeb_THDataTable)this.Table;
            }

            public string CodMenuWeb
            {
                // Every string getter in this row casts the raw cell, so each one throws
                // InvalidCastException while its cell holds DBNull.
                get { return (string)this[this.tabla.CodMenuWebColumn]; }
                set { this[this.tabla.CodMenuWebColumn] = value; }
            }

            public string MenuWeb
            {
                get { return (string)this[this.tabla.MenuWebColumn]; }
                set { this[this.tabla.MenuWebColumn] = value; }
            }

            public string ImgNormal
            {
                get { return (string)this[this.tabla.ImgNormalColumn]; }
                set { this[this.tabla.ImgNormalColumn] = value; }
            }

            public string ImgCandidato
            {
                get { return (string)this[this.tabla.ImgCandidatoColumn]; }
                set { this[this.tabla.ImgCandidatoColumn] = value; }
            }

            public string ImgSeleccionado
            {
                get { return (string)this[this.tabla.ImgSeleccionadoColumn]; }
                set { this[this.tabla.ImgSeleccionadoColumn] = value; }
            }

            public string Expandible
            {
                get { return (string)this[this.tabla.ExpandibleColumn]; }
                set { this[this.tabla.ExpandibleColumn] = value; }
            }

            /// <summary>
            /// The value is stored as given; no constraint here ties it to an existing CodMenuWeb.
            /// </summary>
            public string CodMenuWebPadre
            {
                get { return (string)this[this.tabla.CodMenuWebPadreColumn]; }
                set { this[this.tabla.CodMenuWebPadreColumn] = value; }
            }

            public string Url
            {
                get { return (string)this[this.tabla.UrlColumn]; }
                set { this[this.tabla.UrlColumn] = value; }
            }

            public decimal Orden
            {
                // Unboxes to decimal, so a DBNull Orden throws here just as a DBNull string cell
                // does in the other getters.
                get { return (decimal)this[this.tabla.OrdenColumn]; }
                set { this[this.tabla.OrdenColumn] = value; }
            }

            public decimal Nivel
            {
                get { return (decimal)this[this.tabla.NivelColumn]; }
                set { this[this.tabla.NivelColumn] = value; }
            }

            public string Activo
            {
                get { return (string)this[this.tabla.ActivoColumn]; }
                set { this[this.tabla.ActivoColumn] = value; }
            }

            public string Tip
            {
                get { return (string)this[this.tabla.TipColumn]; }
                set { this[this.tabla.TipColumn] = value; }
            }

            public string Modulo
            {
                get { return (string)this[this.tabla.ModuloColumn]; }
                set { this[this.tabla.ModuloColumn] = value; }
            }

            public string Objeto
            {
                get { return (string)this[this.tabla.ObjetoColumn]; }
                set { this[this.tabla.ObjetoColumn] = value; }
            }

            public string Permiso
            {
                get { return (string)this[this.tabla.PermisoColumn]; }
                set { this[this.tabla.PermisoColumn] = value; }
            }

            public string EsPadre
            {
                get { return (string)this[this.tabla.EsPadreColumn]; }
                set { this[this.tabla.EsPadreColumn] = value; }
            }

            public string ICONO
            {
                get { return (string)this[this.tabla.ICONOColumn]; }
                set { this[this.tabla.ICONOColumn] = value; }
            }

            /// <summary>
            /// Returns true when ICONO holds DBNull, which is also its state on a new row. Call
            /// this before reading ICONO to avoid the cast exception in its getter.
            /// </summary>
            public bool IsICONONull()
            {
                return this.IsNull(this.tabla.ICONOColumn);
            }

            public void SetICONONull()
            {
                // Convert.DBNull is DBNull.Value, so this returns the cell to the state a new row
                // starts in; afterwards IsICONONull is true.
                this[this.tabla.ICONOColumn] = Convert.DBNull;
            }
        }

        [Serializable]
        public partial class MenuDataTable : TypedTableBase<MenuRow>
        {
            private DataColumn columnaMenu;
            private DataColumn columnaUrl;

            /// <summary>
            /// Menu becomes column 0 and Url column 1. This Url column is separate from the Url
            /// column of MenuWeb_TH, because a DataColumn can belong to one table only.
            /// </summary>
            public MenuDataTable()
            {
                this.TableName = "Menu";
                this.columnaMenu = new DataColumn("Menu", typeof(string));
                this.Columns.Add(this.columnaMenu);
                this.columnaUrl = new DataColumn("Url", typeof(string));
                this.Columns.Add(this.columnaUrl);
            }

            protected MenuDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn MenuColumn
            {
                get { return this.columnaMenu; }
            }

            public DataColumn UrlColumn
            {
                get { return this.columnaUrl; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public MenuRow this[int index]
            {
                get { return (MenuRow)this.Rows[index]; }
            }

            public MenuRow NewMenuRow()
            {
                return (MenuRow)this.NewRow();
            }

            /// <summary>
            /// Attaches a row the caller has already filled; the other overload below builds and
            /// fills the row as well.
            /// </summary>
            public void AddMenuRow(MenuRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Builds, fills and attaches a row in one call and returns it. Each cell is set by its
            /// column rather than through ItemArray, so the argument order does not depend on
            /// column positions. Example: AddMenuRow("Inicio", "inicio.aspx") adds a row whose Menu
            /// is "Inicio" and whose Url is "inicio.aspx", and Count grows by one.
            /// </summary>
            public MenuRow AddMenuRow(string Menu, string Url)
            {
                MenuRow row = (MenuRow)this.NewRow();
                row[this.columnaMenu] = Menu;
                row[this.columnaUrl] = Url;
                // The row is added only after both cells are set, so if an assignment throws, the
                // table is left unchanged.
                this.Rows.Add(row);
                return row;
            }

            protected override DataTable CreateInstance()
            {
                return new MenuDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MenuRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(MenuRow);
            }
        }

        public partial class MenuRow : DataRow
        {
            private MenuDataTable tabla;

            /// <summary>
            /// Keeps the owning MenuDataTable so the Menu and Url properties can use its column
            /// fields.
            /// </summary>
            internal MenuRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (MenuDataTable)this.Table;
            }

            public string Menu
            {
                // Casts the raw cell to string, which throws InvalidCastException on DBNull.
                get { return (string)this[this.tabla.MenuColumn]; }
                set { this[this.tabla.MenuColumn] = value; }
            }

            public string Url
            {
                get { return (string)this[this.tabla.UrlColumn]; }
                set { this[this.tabla.UrlColumn] = value; }
            }
        }
    }
}
