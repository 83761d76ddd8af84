/*
 * Reads filter settings from FILTROCOLUMNA_TH and FiltroOrden_TH as scalar strings, builds
 * DataGrid columns from a DataTable's schema, and writes a DataTable as tab-separated text. Dates
 * use the short-date pattern "{0:d}" both in the grid and in the export. The two LsSel subclasses
 * set up selection lists over the same two tables: one filtered by filter code, the other by
 * filter code and, optionally, by group.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Proceso
{
    public class OpcionesFiltroPrc : BasePrc
    {
        IDbConnection cnBD;                 //Manejo de la conexión para facilitar el manejo de las transacciones
        const string FormatoFecha = "{0:d}";

        private IDbCommand dcSel;

        #region Comando
        public IDbCommand Comando
        {
            get
            {
                return dcSel;
            }
            set
            {
                dcSel = value;
            }
        }
        #endregion
        public OpcionesFiltroPrc(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// The filter code is quoted through Motor.Sql.Cadena, while CodGrupo is appended with
        /// decimal.ToString. The scalar result is then converted with ToString.
        /// </summary>
        public string ObtenerColumnas(string CodFiltro, decimal CodGrupo)
        {
            return Motor.LeerEscalar("ColumnasGrupo", "FILTROCOLUMNA_TH", "Codfiltro = " + Motor.Sql.Cadena(CodFiltro) + " and CodGrupo = " + CodGrupo.ToString(), "*").ToString();
        }

        public string ObtenerCampos(string CodFiltro, decimal CodGrupo, string Defecto)
        {
            return Motor.LeerEscalar("CAMPOSRESERVADOS", "FILTROCOLUMNA_TH", "Codfiltro = " + Motor.Sql.Cadena(CodFiltro) + " and CodGrupo = " + CodGrupo.ToString(), "*").ToString();
        }

        /// <summary>
        /// Same lookup as ObtenerColumnas on FiltroOrden_TH, with CodOrden added as a third
        /// condition.
        /// </summary>
        public string ObtenerOrden(string CodFiltro, decimal CodGrupo, decimal CodOrden)
        {
            return Motor.LeerEscalar("ColumnasOrden", "FiltroOrden_TH", "Codfiltro = " + Motor.Sql.Cadena(CodFiltro) + " and CodGrupo = " + CodGrupo.ToString() + " and CodOrden = " + CodOrden.ToString(), "").ToString();
        }
        /// <summary>
        /// AutoGenerateColumns is turned off so the grid shows only the columns added here, one per
        /// DataTable column in schema order. Columns.Add appends, so any columns already in dgGrid
        /// stay.
        /// </summary>
        public void ConstruirGrid(DataTable dtDataSource, DataGrid dgGrid)
        {
            dgGrid.AutoGenerateColumns = false;
            foreach (DataColumn dcColumn in dtDataSource.Columns)
            {
                dgGrid.Columns.Add(CrearBoundColumn(dcColumn));
            }
        }

        BoundColumn CrearBoundColumn(DataColumn Column)
        {
            BoundColumn bcColumna = new BoundColumn();
            bcColumna.DataField = Column.ColumnName;
            bcColumna.HeaderText = Column.ColumnName;
            // The type is matched by its short name, so System.DateTime gets the date format and
            // every other type is shown unformatted.
            if (Column.DataType.Name == "DateTime" || Column.DataType.Name == "Date")
                bcColumna.DataFormatString = FormatoFecha;

            return bcColumna;
        }
        /// <summary>
        /// The header row is written only when the table has rows, so an empty table produces no
        /// output. Every header and value is followed by a tab, including the last one, so each
        /// line ends with a trailing tab.
        /// </summary>
        public void ExportarArchivo(DataTable dtDatos, System.IO.TextWriter twSalida)
        {
            string Separador = "\t";

            if (dtDatos.Rows.Count > 0)
            {
                foreach (DataColumn Col in dtDatos.Columns)
                    twSalida.Write("{0}" + Separador, Col.ColumnName);
                twSalida.WriteLine();
            }
            foreach (DataRow Row in dtDatos.Rows)
            {
                for (int i = 0; i < dtDatos.Columns.Count; i++)
                {
                    // Each value's runtime type is checked per cell, so a DBNull in a date column
                    // goes through the plain "{0}" branch.
                    if (Row.ItemArray.GetValue(i).GetType().Name == "DateTime")
                        twSalida.Write(FormatoFecha + Separador, Row.ItemArray.GetValue(i));
                    else
                        twSalida.Write("{0}" + Separador, Row.ItemArray.GetValue(i));
                }
                twSalida.WriteLine();
            }
        }
    }

    public class CampoSeleccionLsSel : LsSel
    {
        public CampoSeleccionLsSel(Motor MotorBD, bool AgregarItemTodo, string Condicion)
            : base(MotorBD, "FiltroColumna_TH", "CodGrupo", "Grupo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // ColsOrden "1" orders the list by its first column.
            this.Condicion = " CodFiltro = " + base.Motor.Sql.Cadena(Condicion);
            this.ColsOrden = "1";
        }
    }

    public class FiltroOrdenLsSel : LsSel
    {
        public FiltroOrdenLsSel(Motor MotorBD, bool AgragarItemTodo, string Condicion1, string Condicion2)
            : base(MotorBD, "FiltroOrden_TH", "CodOrden", "Orden", false)
        {
            this.AgregarItemTodo = AgragarItemTodo;
            // A null or blank Condicion2 leaves only the filter-code condition. For example, "A"
            // and "" give " CodFiltro = " plus quoted A, while "A" and "3" also add " And CodGrupo
            // = " plus quoted 3.
            this.Condicion = " CodFiltro = " + base.Motor.Sql.Cadena(Condicion1) + (string.IsNullOrWhiteSpace(Condicion2) ? string.Empty : " And CodGrupo = " + base.Motor.Sql.Cadena(Condicion2));
            this.ColsOrden = "1";
        }
    }
}
