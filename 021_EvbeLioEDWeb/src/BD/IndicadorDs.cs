/*
 * Declares an in-memory typed DataSet holding one table, Indicador_TED, and a typed row class over
 * its columns. The table's eight columns match, by name and by order, the column list that
 * IndicadorBD selects for a single indicator. The DataSet constructor creates the table and
 * registers it under its name, which is how IndicadorBD.DataSource finds it with
 * Tables["Indicador_TED"]. The table's NewRowFromBuilder override makes every row an
 * Indicador_TEDRow, and each row caches its table to reach the column objects.
 * CodMetodoCalificacion and CodPadre are the only columns with IsNull checks, and they are also
 * the two values that IndicadorBD takes as object.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado IndicadorDs de IndicadorBD, en su forma mas simple: la tabla Indicador_TED con las columnas y la fila
    /// tipada que leen IndicadorUC e IndicadorFltUC; Motor.CargarDatos la llena.
    /// </summary>
    [Serializable]
    public partial class IndicadorDs : DataSet
    {
        private Indicador_TEDDataTable tablaIndicador_TED;

        public IndicadorDs()
        {
            this.DataSetName = "IndicadorDs";
            this.tablaIndicador_TED = new Indicador_TEDDataTable();
            this.Tables.Add(this.tablaIndicador_TED);
        }

        public Indicador_TEDDataTable Indicador_TED
        {
            get { return this.tablaIndicador_TED; }
        }

        [Serializable]
        public partial class Indicador_TEDDataTable : TypedTableBase<Indicador_TEDRow>
        {
            private DataColumn columnaCodIndicador;
            private DataColumn columnaIndicador;
            private DataColumn columnaCodMetodoCalificacion;
            private DataColumn columnaCodPadre;
            private DataColumn columnaPorcentaje;
            private DataColumn columnaNivel;
            private DataColumn columnaEsGrupo;
            private DataColumn columnaCodArbolFormato;

            public Indicador_TEDDataTable()
            {
                this.TableName = "Indicador_TED";
                // CodIndicador and CodPadre are strings because a child's code starts with its
                // parent's code, and IndicadorBD matches and orders these codes as text.
                this.columnaCodIndicador = new DataColumn("CodIndicador", typeof(string));
                this.Columns.Add(this.columnaCodIndicador);
                this.columnaIndicador = new DataColumn("Indicador", typeof(string));
                this.Columns.Add(this.columnaIndicador);
                this.columnaCodMetodoCalificacion = new DataColumn("CodMetodoCalificacion", typeof(decimal));
                this.Columns.Add(this.columnaCodMetodoCalificacion);
                this.columnaCodPadre = new DataColumn("CodPadre", typeof(string));
                this.Columns.Add(this.columnaCodPadre);
                this.columnaPorcentaje = new DataColumn("Porcentaje", typeof(decimal));
                this.Columns.Add(this.columnaPorcentaje);
                // Nivel is decimal, matching the decimal that IndicadorBD.Insertar and Actualizar
                // take for it.
                this.columnaNivel = new DataColumn("Nivel", typeof(decimal));
                this.Columns.Add(this.columnaNivel);
                // EsGrupo is a text flag. IndicadorBD.CalificarIndicadores keeps only rows whose
                // value is 'N', treating them as indicators that can be scored rather than groups.
                this.columnaEsGrupo = new DataColumn("EsGrupo", typeof(string));
                this.Columns.Add(this.columnaEsGrupo);
                this.columnaCodArbolFormato = new DataColumn("CodArbolFormato", typeof(decimal));
                this.Columns.Add(this.columnaCodArbolFormato);
            }

            protected Indicador_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodIndicadorColumn
            {
                get { return this.columnaCodIndicador; }
            }

            public DataColumn IndicadorColumn
            {
                get { return this.columnaIndicador; }
            }

            public DataColumn CodMetodoCalificacionColumn
            {
                get { return this.columnaCodMetodoCalificacion; }
            }

            public DataColumn CodPadreColumn
            {
                get { return this.columnaCodPadre; }
            }

            public DataColumn PorcentajeColumn
            {
                get { return this.columnaPorcentaje; }
            }

            public DataColumn NivelColumn
            {
                get { return this.columnaNivel; }
            }

            public DataColumn EsGrupoColumn
            {
                get { return this.columnaEsGrupo; }
            }

            public DataColumn CodArbolFormatoColumn
            {
                get { return this.columnaCodArbolFormato; }
            }

            /// <summary>
            /// DataTable.Clone and Copy call this, so a copy of the table stays typed.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Indicador_TEDDataTable();
            }

            /// <summary>
            /// Every row this table creates, including rows added during a load, is built here as
            /// an Indicador_TEDRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Indicador_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Indicador_TEDRow);
            }
        }

        public partial class Indicador_TEDRow : DataRow
        {
            private Indicador_TEDDataTable tabla;

            internal Indicador_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // The table is cached once per row. The cast holds because only this table's
                // NewRowFromBuilder creates these rows.
                this.tabla = (Indicador_TEDDataTable)this.Table;
            }

            public string CodIndicador
            {
                get { return (string)this[this.tabla.CodIndicadorColumn]; }
                set { this[this.tabla.CodIndicadorColumn] = value; }
            }

            public string Indicador
            {
                get { return (string)this[this.tabla.IndicadorColumn]; }
                set { this[this.tabla.IndicadorColumn] = value; }
            }

            public decimal CodMetodoCalificacion
            {
                // Casting a DBNull cell throws InvalidCastException, so call
                // IsCodMetodoCalificacionNull first for an indicator that has no method.
                get { return (decimal)this[this.tabla.CodMetodoCalificacionColumn]; }
                set { this[this.tabla.CodMetodoCalificacionColumn] = value; }
            }

            public bool IsCodMetodoCalificacionNull()
            {
                return this.IsNull(this.tabla.CodMetodoCalificacionColumn);
            }

            public string CodPadre
            {
                // A cell holding DBNull, as for an indicator saved without a parent, throws
                // InvalidCastException here, so check IsCodPadreNull before reading.
                get { return (string)this[this.tabla.CodPadreColumn]; }
                set { this[this.tabla.CodPadreColumn] = value; }
            }

            public bool IsCodPadreNull()
            {
                return this.IsNull(this.tabla.CodPadreColumn);
            }

            public decimal Porcentaje
            {
                // Porcentaje, Nivel, EsGrupo and CodArbolFormato have no null check, so their
                // getters assume the cell is filled.
                get { return (decimal)this[this.tabla.PorcentajeColumn]; }
                set { this[this.tabla.PorcentajeColumn] = value; }
            }

            public decimal Nivel
            {
                get { return (decimal)this[this.tabla.NivelColumn]; }
                set { this[this.tabla.NivelColumn] = value; }
            }

            public string EsGrupo
            {
                get { return (string)this[this.tabla.EsGrupoColumn]; }
                set { this[this.tabla.EsGrupoColumn] = value; }
            }

            public decimal CodArbolFormato
            {
                get { return (decimal)this[this.tabla.CodArbolFormatoColumn]; }
                set { this[this.tabla.CodArbolFormatoColumn] = value; }
            }

        }
    }
}
