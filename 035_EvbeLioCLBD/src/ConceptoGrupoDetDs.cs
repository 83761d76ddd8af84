/*
 * Defines a typed DataSet with one table, ConceptoGrupoDet, holding a single string column,
 * CodConceptoGrupo. The DataSet constructor builds the table and adds it to Tables. Callers get
 * rows from NewConceptoGrupoDetRow, fill them through the typed property and add them with
 * AddConceptoGrupoDetRow. The row-factory overrides make the DataTable produce ConceptoGrupoDetRow
 * objects, which is what lets the casts in the indexer and factory succeed.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ConceptoGrupoDetDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ConceptoGrupoDetDs : DataSet
    {
        private ConceptoGrupoDetDataTable tablaConceptoGrupoDet;

        public ConceptoGrupoDetDs()
        {
            this.DataSetName = "ConceptoGrupoDetDs";
            // The table is created once and registered in Tables, so the ConceptoGrupoDet property
            // and Tables refer to the same instance.
            this.tablaConceptoGrupoDet = new ConceptoGrupoDetDataTable();
            this.Tables.Add(this.tablaConceptoGrupoDet);
        }

        public ConceptoGrupoDetDataTable ConceptoGrupoDet
        {
            get { return this.tablaConceptoGrupoDet; }
        }

        [Serializable]
        public partial class ConceptoGrupoDetDataTable : TypedTableBase<ConceptoGrupoDetRow>
        {
            private DataColumn columnaCodConceptoGrupo;

            public ConceptoGrupoDetDataTable()
            {
                this.TableName = "ConceptoGrupoDet";
                // The column keeps the default AllowDBNull of true, so a row can be added with no
                // code set.
                this.columnaCodConceptoGrupo = new DataColumn("CodConceptoGrupo", typeof(string));
                this.Columns.Add(this.columnaCodConceptoGrupo);
            }

            protected ConceptoGrupoDetDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodConceptoGrupoColumn
            {
                get { return this.columnaCodConceptoGrupo; }
            }

            /// <summary>
            /// Rows.Count also includes rows marked Deleted that AcceptChanges has not yet removed.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ConceptoGrupoDetRow this[int index]
            {
                get { return (ConceptoGrupoDetRow)this.Rows[index]; }
            }

            public ConceptoGrupoDetRow NewConceptoGrupoDetRow()
            {
                // The cast holds because NewRow goes through NewRowFromBuilder below; the row
                // stays detached until it is passed to AddConceptoGrupoDetRow.
                return (ConceptoGrupoDetRow)this.NewRow();
            }

            public void AddConceptoGrupoDetRow(ConceptoGrupoDetRow row)
            {
                // Rows.Add throws if the row already belongs to a table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this, so a copy is again a ConceptoGrupoDetDataTable and its
                // rows can still be cast.
                return new ConceptoGrupoDetDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ConceptoGrupoDetRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ConceptoGrupoDetRow);
            }
        }

        public partial class ConceptoGrupoDetRow : DataRow
        {
            private ConceptoGrupoDetDataTable tabla;

            internal ConceptoGrupoDetRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so each accessor reaches its column directly; the cast
                // holds because only NewRowFromBuilder creates these rows.
                this.tabla = (ConceptoGrupoDetDataTable)this.Table;
            }

            public string CodConceptoGrupo
            {
                // A DBNull cell makes this cast throw InvalidCastException, so check
                // IsCodConceptoGrupoNull first.
                get { return (string)this[this.tabla.CodConceptoGrupoColumn]; }
                set { this[this.tabla.CodConceptoGrupoColumn] = value; }
            }

            public bool IsCodConceptoGrupoNull()
            {
                return this.IsNull(this.tabla.CodConceptoGrupoColumn);
            }

            public void SetCodConceptoGrupoNull()
            {
                this[this.tabla.CodConceptoGrupoColumn] = DBNull.Value;
            }
        }
    }
}
