/*
 * Defines a DataSet with one typed table, Evaluacion_TED, of 18 columns: four decimal codes, three
 * strings, ten dates and a final string, Obs. The DataSet constructor calls the table constructor,
 * which creates each DataColumn, keeps it in a field and adds it to Columns; the DataSet then adds
 * the table, so the Evaluacion_TED property and Tables["Evaluacion_TED"] are the same object. The
 * table's overrides make NewRow and Clone produce Evaluacion_TEDRow and Evaluacion_TEDDataTable.
 * Each row property casts its cell through the cached column object. Eight columns have
 * Is*Null/Set*Null pairs; the rest have only typed getters, which throw on an empty cell.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionDs de EvaluacionBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionDs : DataSet
    {
        /// <summary>
        /// The only table of this DataSet. It is set once in the constructor and exposed read-only
        /// through Evaluacion_TED.
        /// </summary>
        private Evaluacion_TEDDataTable tablaEvaluacion_TED;

        public EvaluacionDs()
        {
            this.DataSetName = "EvaluacionDs";
            this.tablaEvaluacion_TED = new Evaluacion_TEDDataTable();
            // Without this step the property would return a table that belongs to no DataSet, and
            // name lookups through Tables would not reach it.
            this.Tables.Add(this.tablaEvaluacion_TED);
        }

        public Evaluacion_TEDDataTable Evaluacion_TED
        {
            get { return this.tablaEvaluacion_TED; }
        }

        [Serializable]
        public partial class Evaluacion_TEDDataTable : TypedTableBase<Evaluacion_TEDRow>
        {
            /// <summary>
            /// One field per column. The row properties and the *Column accessors index cells by
            /// these DataColumn objects rather than by name, which skips a name lookup on each
            /// access.
            /// </summary>
            private DataColumn columnaCodEvaluacion;
            private DataColumn columnaCodEvaluacionClase;
            private DataColumn columnaCodEvaluacionInterpretacion;
            private DataColumn columnaCodEvaluacionTipo;
            private DataColumn columnaEsVersionAnterior;
            private DataColumn columnaEstado;
            private DataColumn columnaEvaluacion;
            private DataColumn columnaFechaCalificacion;
            private DataColumn columnaFechaCalificacion2;
            private DataColumn columnaFechaCierre;
            private DataColumn columnaFechaConcertacion;
            private DataColumn columnaFechaFin;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaSeguimiento1;
            private DataColumn columnaFechaSeguimiento2;
            private DataColumn columnaFechaSeguimiento3;
            private DataColumn columnaFechaSeguimiento4;
            private DataColumn columnaObs;

            public Evaluacion_TEDDataTable()
            {
                // Tables["Evaluacion_TED"] resolves to this instance only while this name is kept;
                // the DataSet property does not depend on the name.
                this.TableName = "Evaluacion_TED";
                // The order of Columns.Add fixes the ordinals: CodEvaluacion 0, CodEvaluacionClase
                // 1, CodEvaluacionInterpretacion 2, CodEvaluacionTipo 3, EsVersionAnterior 4,
                // Estado 5, Evaluacion 6, the ten dates 7 to 16, and Obs 17, so ItemArray has 18
                // entries in that order.
                this.columnaCodEvaluacion = new DataColumn("CodEvaluacion", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacion);
                this.columnaCodEvaluacionClase = new DataColumn("CodEvaluacionClase", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacionClase);
                this.columnaCodEvaluacionInterpretacion = new DataColumn("CodEvaluacionInterpretacion", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacionInterpretacion);
                this.columnaCodEvaluacionTipo = new DataColumn("CodEvaluacionTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacionTipo);
                // EsVersionAnterior is stored as string, not bool, so its setter and getter work
                // with text.
                this.columnaEsVersionAnterior = new DataColumn("EsVersionAnterior", typeof(string));
                this.Columns.Add(this.columnaEsVersionAnterior);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaEvaluacion = new DataColumn("Evaluacion", typeof(string));
                this.Columns.Add(this.columnaEvaluacion);
                this.columnaFechaCalificacion = new DataColumn("FechaCalificacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCalificacion);
                this.columnaFechaCalificacion2 = new DataColumn("FechaCalificacion2", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCalificacion2);
                this.columnaFechaCierre = new DataColumn("FechaCierre", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCierre);
                this.columnaFechaConcertacion = new DataColumn("FechaConcertacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaConcertacion);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaSeguimiento1 = new DataColumn("FechaSeguimiento1", typeof(DateTime));
                this.Columns.Add(this.columnaFechaSeguimiento1);
                this.columnaFechaSeguimiento2 = new DataColumn("FechaSeguimiento2", typeof(DateTime));
                this.Columns.Add(this.columnaFechaSeguimiento2);
                this.columnaFechaSeguimiento3 = new DataColumn("FechaSeguimiento3", typeof(DateTime));
                this.Columns.Add(this.columnaFechaSeguimiento3);
                this.columnaFechaSeguimiento4 = new DataColumn("FechaSeguimiento4", typeof(DateTime));
                this.Columns.Add(this.columnaFechaSeguimiento4);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            /// <summary>
            /// Restores the table through the DataTable base. Only the public constructor assigns
            /// the columna* fields.
            /// </summary>
            protected Evaluacion_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Each accessor returns the same object the row properties use, so outside code can
            /// pass it to DataRow.IsNull or to the row indexer. This matters for columns that have
            /// no Is*Null helper.
            /// </summary>
            public DataColumn CodEvaluacionColumn
            {
                get { return this.columnaCodEvaluacion; }
            }

            public DataColumn CodEvaluacionClaseColumn
            {
                get { return this.columnaCodEvaluacionClase; }
            }

            public DataColumn CodEvaluacionInterpretacionColumn
            {
                get { return this.columnaCodEvaluacionInterpretacion; }
            }

            public DataColumn CodEvaluacionTipoColumn
            {
                get { return this.columnaCodEvaluacionTipo; }
            }

            public DataColumn EsVersionAnteriorColumn
            {
                get { return this.columnaEsVersionAnterior; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn EvaluacionColumn
            {
                get { return this.columnaEvaluacion; }
            }

            public DataColumn FechaCalificacionColumn
            {
                get { return this.columnaFechaCalificacion; }
            }

            public DataColumn FechaCalificacion2Column
            {
                get { return this.columnaFechaCalificacion2; }
            }

            public DataColumn FechaCierreColumn
            {
                get { return this.columnaFechaCierre; }
            }

            public DataColumn FechaConcertacionColumn
            {
                get { return this.columnaFechaConcertacion; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaSeguimiento1Column
            {
                get { return this.columnaFechaSeguimiento1; }
            }

            public DataColumn FechaSeguimiento2Column
            {
                get { return this.columnaFechaSeguimiento2; }
            }

            public DataColumn FechaSeguimiento3Column
            {
                get { return this.columnaFechaSeguimiento3; }
            }

            public DataColumn FechaSeguimiento4Column
            {
                get { return this.columnaFechaSeguimiento4; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// Declared here because DataTable itself has no Count. It reads Rows.Count, so an
            /// empty table gives 0 and the valid indexer range is 0 to Count - 1.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds for every row this table created, since NewRowFromBuilder builds them
            /// all. An index outside 0 to Count - 1 throws from Rows.
            /// </summary>
            public Evaluacion_TEDRow this[int index]
            {
                get { return (Evaluacion_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// The row comes back detached. No DefaultValue is set on any column, so all 18 cells
            /// are DBNull, and reading CodEvaluacion or any other typed property throws until that
            /// property is assigned.
            /// </summary>
            public Evaluacion_TEDRow NewEvaluacion_TEDRow()
            {
                return (Evaluacion_TEDRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row already belongs to a table. No key or unique constraint
            /// is defined, so two rows with the same CodEvaluacion are both accepted.
            /// </summary>
            public void AddEvaluacion_TEDRow(Evaluacion_TEDRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable calls this when it needs an empty table of the same kind, as in Clone and
            /// Copy, so copies keep the typed class and its accessors.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Evaluacion_TEDDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Evaluacion_TEDRow(builder);
            }

            /// <summary>
            /// Tells the DataTable base which row class this table holds, matching what
            /// NewRowFromBuilder builds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Evaluacion_TEDRow);
            }
        }

        public partial class Evaluacion_TEDRow : DataRow
        {
            private Evaluacion_TEDDataTable tabla;

            internal Evaluacion_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // The builder comes from this table's NewRowFromBuilder, so the cast matches and
                // later property reads go straight to the cached columns.
                this.tabla = (Evaluacion_TEDDataTable)this.Table;
            }

            public decimal CodEvaluacion
            {
                // The getter unboxes the cell; a DBNull cell makes the cast throw
                // InvalidCastException. CodEvaluacion, the other three codes, EsVersionAnterior,
                // Estado, Evaluacion, FechaCierre, FechaFin and FechaIni have no Is*Null helper,
                // so test IsNull(table.XColumn) before reading them.
                get { return (decimal)this[this.tabla.CodEvaluacionColumn]; }
                // Writing through the row indexer raises the column change events and, for a row
                // already in the table and Unchanged, sets its state to Modified.
                set { this[this.tabla.CodEvaluacionColumn] = value; }
            }

            public decimal CodEvaluacionClase
            {
                get { return (decimal)this[this.tabla.CodEvaluacionClaseColumn]; }
                set { this[this.tabla.CodEvaluacionClaseColumn] = value; }
            }

            public decimal CodEvaluacionInterpretacion
            {
                get { return (decimal)this[this.tabla.CodEvaluacionInterpretacionColumn]; }
                set { this[this.tabla.CodEvaluacionInterpretacionColumn] = value; }
            }

            public decimal CodEvaluacionTipo
            {
                get { return (decimal)this[this.tabla.CodEvaluacionTipoColumn]; }
                set { this[this.tabla.CodEvaluacionTipoColumn] = value; }
            }

            public string EsVersionAnterior
            {
                get { return (string)this[this.tabla.EsVersionAnteriorColumn]; }
                set { this[this.tabla.EsVersionAnteriorColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string Evaluacion
            {
                get { return (string)this[this.tabla.EvaluacionColumn]; }
                set { this[this.tabla.EvaluacionColumn] = value; }
            }

            public DateTime FechaCalificacion
            {
                // FechaCalificacion is one of the eight columns with a helper pair, so call
                // IsFechaCalificacionNull before reading it when it may be empty.
                get { return (DateTime)this[this.tabla.FechaCalificacionColumn]; }
                set { this[this.tabla.FechaCalificacionColumn] = value; }
            }

            public DateTime FechaCalificacion2
            {
                get { return (DateTime)this[this.tabla.FechaCalificacion2Column]; }
                set { this[this.tabla.FechaCalificacion2Column] = value; }
            }

            public DateTime FechaCierre
            {
                get { return (DateTime)this[this.tabla.FechaCierreColumn]; }
                set { this[this.tabla.FechaCierreColumn] = value; }
            }

            public DateTime FechaConcertacion
            {
                get { return (DateTime)this[this.tabla.FechaConcertacionColumn]; }
                set { this[this.tabla.FechaConcertacionColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaSeguimiento1
            {
                get { return (DateTime)this[this.tabla.FechaSeguimiento1Column]; }
                set { this[this.tabla.FechaSeguimiento1Column] = value; }
            }

            public DateTime FechaSeguimiento2
            {
                get { return (DateTime)this[this.tabla.FechaSeguimiento2Column]; }
                set { this[this.tabla.FechaSeguimiento2Column] = value; }
            }

            public DateTime FechaSeguimiento3
            {
                get { return (DateTime)this[this.tabla.FechaSeguimiento3Column]; }
                set { this[this.tabla.FechaSeguimiento3Column] = value; }
            }

            public DateTime FechaSeguimiento4
            {
                get { return (DateTime)this[this.tabla.FechaSeguimiento4Column]; }
                set { this[this.tabla.FechaSeguimiento4Column] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            /// <summary>
            /// Returns DataRow.IsNull for the column, which is true only for DBNull. For example,
            /// after SetFechaCalificacionNull this returns true and the FechaCalificacion getter
            /// throws, until a DateTime is assigned again.
            /// </summary>
            public bool IsFechaCalificacionNull()
            {
                return this.IsNull(this.tabla.FechaCalificacionColumn);
            }

            public void SetFechaCalificacionNull()
            {
                // Convert.DBNull is DBNull.Value, the same marker IsNull tests for. This is the
                // only way to empty a DateTime column through the typed API, since its setter
                // takes a non-nullable DateTime.
                this[this.tabla.FechaCalificacionColumn] = Convert.DBNull;
            }

            public bool IsFechaCalificacion2Null()
            {
                return this.IsNull(this.tabla.FechaCalificacion2Column);
            }

            public void SetFechaCalificacion2Null()
            {
                this[this.tabla.FechaCalificacion2Column] = Convert.DBNull;
            }

            public bool IsFechaConcertacionNull()
            {
                return this.IsNull(this.tabla.FechaConcertacionColumn);
            }

            public void SetFechaConcertacionNull()
            {
                this[this.tabla.FechaConcertacionColumn] = Convert.DBNull;
            }

            /// <summary>
            /// Each of the four follow-up dates has its own pair, so a row can hold any mix, for
            /// example FechaSeguimiento1 set and FechaSeguimiento2 to FechaSeguimiento4 as DBNull.
            /// Test each one separately.
            /// </summary>
            public bool IsFechaSeguimiento1Null()
            {
                return this.IsNull(this.tabla.FechaSeguimiento1Column);
            }

            public void SetFechaSeguimiento1Null()
            {
                this[this.tabla.FechaSeguimiento1Column] = Convert.DBNull;
            }

            public bool IsFechaSeguimiento2Null()
            {
                return this.IsNull(this.tabla.FechaSeguimiento2Column);
            }

            public void SetFechaSeguimiento2Null()
            {
                this[this.tabla.FechaSeguimiento2Column] = Convert.DBNull;
            }

            public bool IsFechaSeguimiento3Null()
            {
                return this.IsNull(this.tabla.FechaSeguimiento3Column);
            }

            public void SetFechaSeguimiento3Null()
            {
                this[this.tabla.FechaSeguimiento3Column] = Convert.DBNull;
            }

            public bool IsFechaSeguimiento4Null()
            {
                return this.IsNull(this.tabla.FechaSeguimiento4Column);
            }

            public void SetFechaSeguimiento4Null()
            {
                this[this.tabla.FechaSeguimiento4Column] = Convert.DBNull;
            }

            /// <summary>
            /// Obs is the only string column here with a helper pair; Estado, Evaluacion and
            /// EsVersionAnterior need IsNull with their column object.
            /// </summary>
            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                // Empties Obs in place. On a row already in the table this counts as a change,
                // like any setter.
                this[this.tabla.ObsColumn] = Convert.DBNull;
            }

        }
    }
}
