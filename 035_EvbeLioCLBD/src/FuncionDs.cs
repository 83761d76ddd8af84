/*
 * Defines an in-memory typed DataSet holding one table, Funcion_TCL, made of six string columns.
 * The DataSet constructor builds the table, the table's own constructor creates and registers its
 * columns, and the DataSet hands the table out through a read-only property. A caller gets a row
 * from NewFuncion_TCLRow, fills it through the typed properties and attaches it with
 * AddFuncion_TCLRow. NewFuncion_TCLRow calls DataTable.NewRow, whose NewRowFromBuilder override
 * returns the typed row class. No keys, constraints or relations are declared, so duplicate or
 * partly empty rows are accepted.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado FuncionDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FuncionDs : DataSet
    {
        /// <summary>
        /// Assigned once in the constructor and also registered in Tables, so the Funcion_TCL
        /// property and Tables["Funcion_TCL"] return the same object.
        /// </summary>
        private Funcion_TCLDataTable tablaFuncion_TCL;

        public FuncionDs()
        {
            // DataSetName is the name the DataSet reports, and it is the root element name when
            // the DataSet is written as XML.
            this.DataSetName = "FuncionDs";
            this.tablaFuncion_TCL = new Funcion_TCLDataTable();
            // Registering the table in Tables makes it part of this DataSet for Clear, Copy,
            // serialization and XML output; the same table instance cannot also be added to
            // another DataSet.
            this.Tables.Add(this.tablaFuncion_TCL);
        }

        public Funcion_TCLDataTable Funcion_TCL
        {
            get { return this.tablaFuncion_TCL; }
        }

        [Serializable]
        public partial class Funcion_TCLDataTable : TypedTableBase<Funcion_TCLRow>
        {
            /// <summary>
            /// Each column is kept here as well as in Columns, so the typed row accessors reach
            /// their DataColumn by reference instead of looking it up by name on every read or
            /// write.
            /// </summary>
            private DataColumn columnaCodFuncion;
            private DataColumn columnaFuncion;
            private DataColumn columnaTabla;
            private DataColumn columnaCampoSalida;
            private DataColumn columnaOperador;
            private DataColumn columnaValorDefecto;

            public Funcion_TCLDataTable()
            {
                this.TableName = "Funcion_TCL";
                // The order of these Add calls fixes each value's position in ItemArray:
                // CodFuncion is index 0, Tabla index 2 and ValorDefecto index 5. Columns keep the
                // default AllowDBNull of true, so a value that was never set holds DBNull.
                this.columnaCodFuncion = new DataColumn("CodFuncion", typeof(string));
                this.Columns.Add(this.columnaCodFuncion);
                this.columnaFuncion = new DataColumn("Funcion", typeof(string));
                this.Columns.Add(this.columnaFuncion);
                this.columnaTabla = new DataColumn("Tabla", typeof(string));
                this.Columns.Add(this.columnaTabla);
                this.columnaCampoSalida = new DataColumn("CampoSalida", typeof(string));
                this.Columns.Add(this.columnaCampoSalida);
                this.columnaOperador = new DataColumn("Operador", typeof(string));
                this.Columns.Add(this.columnaOperador);
                this.columnaValorDefecto = new DataColumn("ValorDefecto", typeof(string));
                this.Columns.Add(this.columnaValorDefecto);
            }

            /// <summary>
            /// Rebuilds the table from serialization data by delegating to the DataTable base
            /// constructor.
            /// </summary>
            protected Funcion_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodFuncionColumn
            {
                get { return this.columnaCodFuncion; }
            }

            public DataColumn FuncionColumn
            {
                get { return this.columnaFuncion; }
            }

            public DataColumn TablaColumn
            {
                get { return this.columnaTabla; }
            }

            public DataColumn CampoSalidaColumn
            {
                get { return this.columnaCampoSalida; }
            }

            public DataColumn OperadorColumn
            {
                get { return this.columnaOperador; }
            }

            public DataColumn ValorDefectoColumn
            {
                get { return this.columnaValorDefecto; }
            }

            /// <summary>
            /// Reads Rows.Count, so deleted rows that have not yet been accepted are still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the stored row to the typed class; the cast holds because NewRowFromBuilder
            /// builds every row of this table. An index outside 0..Count-1 throws from the row
            /// collection.
            /// </summary>
            public Funcion_TCLRow this[int index]
            {
                get { return (Funcion_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// The returned row has this table's schema and starts with DBNull in every column, but
            /// it stays detached and uncounted until AddFuncion_TCLRow adds it.
            /// </summary>
            public Funcion_TCLRow NewFuncion_TCLRow()
            {
                return (Funcion_TCLRow)this.NewRow();
            }

            public void AddFuncion_TCLRow(Funcion_TCLRow row)
            {
                // Rows.Add throws if the row already belongs to this or another table, so a row
                // can be added only once.
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable calls this when it needs an empty table of the same class, as in Clone and
            /// Copy, so copies keep the typed columns and accessors.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Funcion_TCLDataTable();
            }

            /// <summary>
            /// NewRow goes through this override, which is why the cast in NewFuncion_TCLRow
            /// succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Funcion_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Funcion_TCLRow);
            }
        }

        public partial class Funcion_TCLRow : DataRow
        {
            private Funcion_TCLDataTable tabla;

            internal Funcion_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table as its typed class; the builder already ties the row to
                // this table, so the cache is valid while the row is still detached.
                this.tabla = (Funcion_TCLDataTable)this.Table;
            }

            /// <summary>
            /// Each typed getter casts the stored object. When the field holds DBNull, the cast
            /// throws InvalidCastException instead of returning null, so callers test
            /// IsCodFuncionNull or the matching Is...Null method first.
            /// </summary>
            public string CodFuncion
            {
                get { return (string)this[this.tabla.CodFuncionColumn]; }
                set { this[this.tabla.CodFuncionColumn] = value; }
            }

            public string Funcion
            {
                get { return (string)this[this.tabla.FuncionColumn]; }
                set { this[this.tabla.FuncionColumn] = value; }
            }

            public string Tabla
            {
                get { return (string)this[this.tabla.TablaColumn]; }
                set { this[this.tabla.TablaColumn] = value; }
            }

            public string CampoSalida
            {
                get { return (string)this[this.tabla.CampoSalidaColumn]; }
                set { this[this.tabla.CampoSalidaColumn] = value; }
            }

            public string Operador
            {
                get { return (string)this[this.tabla.OperadorColumn]; }
                set { this[this.tabla.OperadorColumn] = value; }
            }

            public string ValorDefecto
            {
                get { return (string)this[this.tabla.ValorDefectoColumn]; }
                set { this[this.tabla.ValorDefectoColumn] = value; }
            }

            /// <summary>
            /// The Is...Null and Set...Null pairs are the way to test or clear a field without
            /// hitting the getter's cast on DBNull.
            /// </summary>
            public bool IsCodFuncionNull()
            {
                return this.IsNull(this.tabla.CodFuncionColumn);
            }

            /// <summary>
            /// After this call the CodFuncion getter throws until a string is stored again.
            /// </summary>
            public void SetCodFuncionNull()
            {
                this[this.tabla.CodFuncionColumn] = DBNull.Value;
            }

            public bool IsFuncionNull()
            {
                return this.IsNull(this.tabla.FuncionColumn);
            }

            public void SetFuncionNull()
            {
                this[this.tabla.FuncionColumn] = DBNull.Value;
            }

            public bool IsTablaNull()
            {
                return this.IsNull(this.tabla.TablaColumn);
            }

            public void SetTablaNull()
            {
                this[this.tabla.TablaColumn] = DBNull.Value;
            }

            public bool IsCampoSalidaNull()
            {
                return this.IsNull(this.tabla.CampoSalidaColumn);
            }

            public void SetCampoSalidaNull()
            {
                this[this.tabla.CampoSalidaColumn] = DBNull.Value;
            }

            public bool IsOperadorNull()
            {
                return this.IsNull(this.tabla.OperadorColumn);
            }

            public void SetOperadorNull()
            {
                this[this.tabla.OperadorColumn] = DBNull.Value;
            }

            public bool IsValorDefectoNull()
            {
                return this.IsNull(this.tabla.ValorDefectoColumn);
            }

            public void SetValorDefectoNull()
            {
                this[this.tabla.ValorDefectoColumn] = DBNull.Value;
            }
        }
    }
}
