/*
 * Builds a typed DataSet named VariableEsquemaDs holding one table, VariableEsquema_TCL. Its six
 * columns pair a string CodVariable with a start date, an end date and three decimals: CodEsquema,
 * Valor and Secuencia. The DataSet constructor creates and registers the table, and the property
 * returns that instance. Rows come only from the table's NewRowFromBuilder override; they cache
 * their table and read each cell through the column fields. The DateTime and decimal getters throw
 * on DBNull, so the Is...Null methods guard reads of optional values.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VariableEsquemaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VariableEsquemaDs : DataSet
    {
        /// <summary>
        /// Assigned once in the constructor. VariableEsquema_TCL hands out this same instance, so
        /// rows added through it are the ones held in this DataSet's Tables.
        /// </summary>
        private VariableEsquema_TCLDataTable tablaVariableEsquema_TCL;

        public VariableEsquemaDs()
        {
            this.DataSetName = "VariableEsquemaDs";
            this.tablaVariableEsquema_TCL = new VariableEsquema_TCLDataTable();
            // Tables.Add makes the table part of this DataSet. Adding the same instance to a
            // second DataSet throws ArgumentException.
            this.Tables.Add(this.tablaVariableEsquema_TCL);
        }

        public VariableEsquema_TCLDataTable VariableEsquema_TCL
        {
            get { return this.tablaVariableEsquema_TCL; }
        }

        [Serializable]
        public partial class VariableEsquema_TCLDataTable : TypedTableBase<VariableEsquema_TCLRow>
        {
            private DataColumn columnaCodVariable;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaCodEsquema;
            private DataColumn columnaValor;
            private DataColumn columnaSecuencia;

            public VariableEsquema_TCLDataTable()
            {
                this.TableName = "VariableEsquema_TCL";
                // Column order fixes the ItemArray positions: CodVariable 0, FechaIni 1, FechaFin
                // 2, CodEsquema 3, Valor 4, Secuencia 5.
                this.columnaCodVariable = new DataColumn("CodVariable", typeof(string));
                this.Columns.Add(this.columnaCodVariable);
                // Nothing constrains FechaIni to come before FechaFin; a row with the dates
                // reversed is stored as given.
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                // CodEsquema, Valor and Secuencia are decimal. An int written through their
                // setters is widened exactly, so 3 becomes 3m.
                this.columnaCodEsquema = new DataColumn("CodEsquema", typeof(decimal));
                this.Columns.Add(this.columnaCodEsquema);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaSecuencia = new DataColumn("Secuencia", typeof(decimal));
                this.Columns.Add(this.columnaSecuencia);
            }

            /// <summary>
            /// Deserialization constructor: the base rebuilds the name, columns and rows. The six
            /// column fields are set only by the public constructor.
            /// </summary>
            protected VariableEsquema_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodVariableColumn
            {
                get { return this.columnaCodVariable; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn CodEsquemaColumn
            {
                get { return this.columnaCodEsquema; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn SecuenciaColumn
            {
                get { return this.columnaSecuencia; }
            }

            /// <summary>
            /// Counts Rows, including rows marked Deleted that have not yet been accepted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Zero-based position in Rows; an index outside 0 to Count-1 throws
            /// IndexOutOfRangeException.
            /// </summary>
            public VariableEsquema_TCLRow this[int index]
            {
                get { return (VariableEsquema_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow routes through NewRowFromBuilder, so the cast holds. Every cell starts as
            /// DBNull, and the row stays detached until it is added.
            /// </summary>
            public VariableEsquema_TCLRow NewVariableEsquema_TCLRow()
            {
                return (VariableEsquema_TCLRow)this.NewRow();
            }

            /// <summary>
            /// Throws ArgumentException for a row that is already attached or that another table
            /// created.
            /// </summary>
            public void AddVariableEsquema_TCLRow(VariableEsquema_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so the copy keeps the typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VariableEsquema_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VariableEsquema_TCLRow(builder);
            }

            /// <summary>
            /// DataTable builds row arrays of this type, so Select results can be cast to
            /// VariableEsquema_TCLRow[].
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(VariableEsquema_TCLRow);
            }
        }

        public partial class VariableEsquema_TCLRow : DataRow
        {
            private VariableEsquema_TCLDataTable tabla;

            internal VariableEsquema_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // The builder binds the row to the table that created it, so the cast holds. The
                // cached table then supplies the column objects to every accessor.
                this.tabla = (VariableEsquema_TCLDataTable)this.Table;
            }

            public string CodVariable
            {
                get { return (string)this[this.tabla.CodVariableColumn]; }
                set { this[this.tabla.CodVariableColumn] = value; }
            }

            public DateTime FechaIni
            {
                // Throws InvalidCastException when FechaIni is DBNull; IsFechaIniNull tells the
                // two cases apart.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public decimal CodEsquema
            {
                // The same rule covers the three decimal columns. A DBNull cell makes the cast
                // throw, so reading CodEsquema, Valor or Secuencia on a partly filled row needs
                // the matching Is...Null check.
                get { return (decimal)this[this.tabla.CodEsquemaColumn]; }
                set { this[this.tabla.CodEsquemaColumn] = value; }
            }

            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public decimal Secuencia
            {
                get { return (decimal)this[this.tabla.SecuenciaColumn]; }
                set { this[this.tabla.SecuenciaColumn] = value; }
            }

            public bool IsCodVariableNull()
            {
                return this.IsNull(this.tabla.CodVariableColumn);
            }

            public void SetCodVariableNull()
            {
                this[this.tabla.CodVariableColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                // Writing DBNull.Value is the only way to clear a DateTime cell, because the
                // property cannot be set to null.
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

            public bool IsCodEsquemaNull()
            {
                return this.IsNull(this.tabla.CodEsquemaColumn);
            }

            public void SetCodEsquemaNull()
            {
                this[this.tabla.CodEsquemaColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsSecuenciaNull()
            {
                return this.IsNull(this.tabla.SecuenciaColumn);
            }

            public void SetSecuenciaNull()
            {
                this[this.tabla.SecuenciaColumn] = DBNull.Value;
            }
        }
    }
}
