/*
 * Defines a serializable in-memory DataSet with a single table, AUDITORIAPRO_TH, of thirteen
 * columns: two decimals, one DateTime and ten strings. Construction runs top-down: the DataSet
 * creates the table, and the table creates its columns in a fixed order and keeps each in a field.
 * The table's row-factory overrides make the rows it builds AUDITORIAPRO_THRow objects. That row
 * caches its table and uses the stored column objects to read and write cells, casting to each
 * column's declared type. A caller creates a row with NewAUDITORIAPRO_THRow, sets its properties,
 * and adds it with AddAUDITORIAPRO_THRow.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado AuditoriaProDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class AuditoriaProDs : DataSet
    {
        /// <summary>
        /// Holds the only table of the set. The AUDITORIAPRO_TH property returns this same
        /// instance, so rows added through it are the ones the DataSet serializes.
        /// </summary>
        private AUDITORIAPRO_THDataTable tablaAUDITORIAPRO_TH;

        public AuditoriaProDs()
        {
            this.DataSetName = "AuditoriaProDs";
            this.tablaAUDITORIAPRO_TH = new AUDITORIAPRO_THDataTable();
            // Adding the table to Tables makes it part of the set, so DataSet-level operations
            // such as WriteXml, Clear and AcceptChanges reach it.
            this.Tables.Add(this.tablaAUDITORIAPRO_TH);
        }

        public AUDITORIAPRO_THDataTable AUDITORIAPRO_TH
        {
            get { return this.tablaAUDITORIAPRO_TH; }
        }

        [Serializable]
        public partial class AUDITORIAPRO_THDataTable : TypedTableBase<AUDITORIAPRO_THRow>
        {
            /// <summary>
            /// Column fields are assigned in the constructor and read by every row property, so
            /// each row looks its cells up through these objects rather than by name.
            /// </summary>
            private DataColumn columnaSECUENCIA;
            private DataColumn columnaCODEMPLEADO;
            private DataColumn columnaCODMODULO;
            private DataColumn columnaCODMODULOAUDITORIA;
            private DataColumn columnaMODULOAUDITORIA;
            private DataColumn columnaACCION;
            private DataColumn columnaFECHA;
            private DataColumn columnaUSUARIOBD;
            private DataColumn columnaUSUARIOAPLICACION;
            private DataColumn columnaDETALLE;
            private DataColumn columnaVALORANTERIOR;
            private DataColumn columnaMAQUINA;
            private DataColumn columnaCODACCIONAUDITORIA;

            public AUDITORIAPRO_THDataTable()
            {
                this.TableName = "AUDITORIAPRO_TH";
                // The add order fixes the ordinals: SECUENCIA is 0, FECHA is 6 and
                // CODACCIONAUDITORIA is 12. A row's ItemArray therefore has 13 entries in this
                // order.
                this.columnaSECUENCIA = new DataColumn("SECUENCIA", typeof(decimal));
                this.Columns.Add(this.columnaSECUENCIA);
                this.columnaCODEMPLEADO = new DataColumn("CODEMPLEADO", typeof(string));
                this.Columns.Add(this.columnaCODEMPLEADO);
                this.columnaCODMODULO = new DataColumn("CODMODULO", typeof(string));
                this.Columns.Add(this.columnaCODMODULO);
                this.columnaCODMODULOAUDITORIA = new DataColumn("CODMODULOAUDITORIA", typeof(string));
                this.Columns.Add(this.columnaCODMODULOAUDITORIA);
                this.columnaMODULOAUDITORIA = new DataColumn("MODULOAUDITORIA", typeof(string));
                this.Columns.Add(this.columnaMODULOAUDITORIA);
                this.columnaACCION = new DataColumn("ACCION", typeof(string));
                this.Columns.Add(this.columnaACCION);
                this.columnaFECHA = new DataColumn("FECHA", typeof(DateTime));
                this.Columns.Add(this.columnaFECHA);
                this.columnaUSUARIOBD = new DataColumn("USUARIOBD", typeof(string));
                this.Columns.Add(this.columnaUSUARIOBD);
                this.columnaUSUARIOAPLICACION = new DataColumn("USUARIOAPLICACION", typeof(string));
                this.Columns.Add(this.columnaUSUARIOAPLICACION);
                this.columnaDETALLE = new DataColumn("DETALLE", typeof(string));
                this.Columns.Add(this.columnaDETALLE);
                this.columnaVALORANTERIOR = new DataColumn("VALORANTERIOR", typeof(string));
                this.Columns.Add(this.columnaVALORANTERIOR);
                this.columnaMAQUINA = new DataColumn("MAQUINA", typeof(string));
                this.Columns.Add(this.columnaMAQUINA);
                this.columnaCODACCIONAUDITORIA = new DataColumn("CODACCIONAUDITORIA", typeof(decimal));
                this.Columns.Add(this.columnaCODACCIONAUDITORIA);
            }

            /// <summary>
            /// The serialization constructor hands the stored table data to the DataTable base,
            /// which restores the table from info.
            /// </summary>
            protected AUDITORIAPRO_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn SECUENCIAColumn
            {
                get { return this.columnaSECUENCIA; }
            }

            public DataColumn CODEMPLEADOColumn
            {
                get { return this.columnaCODEMPLEADO; }
            }

            public DataColumn CODMODULOColumn
            {
                get { return this.columnaCODMODULO; }
            }

            public DataColumn CODMODULOAUDITORIAColumn
            {
                get { return this.columnaCODMODULOAUDITORIA; }
            }

            public DataColumn MODULOAUDITORIAColumn
            {
                get { return this.columnaMODULOAUDITORIA; }
            }

            public DataColumn ACCIONColumn
            {
                get { return this.columnaACCION; }
            }

            public DataColumn FECHAColumn
            {
                get { return this.columnaFECHA; }
            }

            public DataColumn USUARIOBDColumn
            {
                get { return this.columnaUSUARIOBD; }
            }

            public DataColumn USUARIOAPLICACIONColumn
            {
                get { return this.columnaUSUARIOAPLICACION; }
            }

            public DataColumn DETALLEColumn
            {
                get { return this.columnaDETALLE; }
            }

            public DataColumn VALORANTERIORColumn
            {
                get { return this.columnaVALORANTERIOR; }
            }

            public DataColumn MAQUINAColumn
            {
                get { return this.columnaMAQUINA; }
            }

            public DataColumn CODACCIONAUDITORIAColumn
            {
                get { return this.columnaCODACCIONAUDITORIA; }
            }

            /// <summary>
            /// Rows.Count counts every row in the collection, including rows marked Deleted that
            /// remain until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public AUDITORIAPRO_THRow this[int index]
            {
                get { return (AUDITORIAPRO_THRow)this.Rows[index]; }
            }

            public AUDITORIAPRO_THRow NewAUDITORIAPRO_THRow()
            {
                // NewRow copies each column's DefaultValue, which is DBNull here, into the new
                // record and returns the row that NewRowFromBuilder builds. The row stays detached
                // until it is added.
                return (AUDITORIAPRO_THRow)this.NewRow();
            }

            public void AddAUDITORIAPRO_THRow(AUDITORIAPRO_THRow row)
            {
                // Rows.Add fires the row-changing events and makes the row part of the table. A
                // row already in a table, or a null row, makes it throw.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new AUDITORIAPRO_THDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // DataTable calls this from NewRow and when it loads or merges data, so rows built
                // this way are AUDITORIAPRO_THRow and the casts in the indexer and factory hold.
                return new AUDITORIAPRO_THRow(builder);
            }

            protected override Type GetRowType()
            {
                // DataTable uses the returned type when it allocates row arrays, such as the
                // result of Select, so those arrays hold AUDITORIAPRO_THRow.
                return typeof(AUDITORIAPRO_THRow);
            }
        }

        public partial class AUDITORIAPRO_THRow : DataRow
        {
            private AUDITORIAPRO_THDataTable tabla;

            internal AUDITORIAPRO_THRow(DataRowBuilder rb) : base(rb)
            {
                // The base constructor has already attached the row to its table, so Table is set.
                // The cast holds for rows built by NewRowFromBuilder above, which is the path
                // DataTable uses for this table.
                this.tabla = (AUDITORIAPRO_THDataTable)this.Table;
            }

            public decimal SECUENCIA
            {
                // Unboxing requires the cell to hold a decimal, so a DBNull cell throws
                // InvalidCastException, as in a row whose SECUENCIA was never set.
                get { return (decimal)this[this.tabla.SECUENCIAColumn]; }
                // Setting a cell on a row already in the table moves an Unchanged row to Modified,
                // which the DataSet tracks until AcceptChanges.
                set { this[this.tabla.SECUENCIAColumn] = value; }
            }

            public string CODEMPLEADO
            {
                get { return (string)this[this.tabla.CODEMPLEADOColumn]; }
                set { this[this.tabla.CODEMPLEADOColumn] = value; }
            }

            public string CODMODULO
            {
                get { return (string)this[this.tabla.CODMODULOColumn]; }
                set { this[this.tabla.CODMODULOColumn] = value; }
            }

            public string CODMODULOAUDITORIA
            {
                get { return (string)this[this.tabla.CODMODULOAUDITORIAColumn]; }
                set { this[this.tabla.CODMODULOAUDITORIAColumn] = value; }
            }

            public string MODULOAUDITORIA
            {
                get { return (string)this[this.tabla.MODULOAUDITORIAColumn]; }
                set { this[this.tabla.MODULOAUDITORIAColumn] = value; }
            }

            public string ACCION
            {
                get { return (string)this[this.tabla.ACCIONColumn]; }
                set { this[this.tabla.ACCIONColumn] = value; }
            }

            public DateTime FECHA
            {
                // The same DBNull rule applies here: the (DateTime) cast throws if FECHA was never
                // assigned.
                get { return (DateTime)this[this.tabla.FECHAColumn]; }
                set { this[this.tabla.FECHAColumn] = value; }
            }

            public string USUARIOBD
            {
                get { return (string)this[this.tabla.USUARIOBDColumn]; }
                set { this[this.tabla.USUARIOBDColumn] = value; }
            }

            public string USUARIOAPLICACION
            {
                get { return (string)this[this.tabla.USUARIOAPLICACIONColumn]; }
                set { this[this.tabla.USUARIOAPLICACIONColumn] = value; }
            }

            public string DETALLE
            {
                get { return (string)this[this.tabla.DETALLEColumn]; }
                set { this[this.tabla.DETALLEColumn] = value; }
            }

            public string VALORANTERIOR
            {
                get { return (string)this[this.tabla.VALORANTERIORColumn]; }
                set { this[this.tabla.VALORANTERIORColumn] = value; }
            }

            public string MAQUINA
            {
                get { return (string)this[this.tabla.MAQUINAColumn]; }
                set { this[this.tabla.MAQUINAColumn] = value; }
            }

            public decimal CODACCIONAUDITORIA
            {
                // CODACCIONAUDITORIA is the second decimal column. Assigning an int through this
                // property widens it to decimal before storage, so the getter's unboxing cast
                // still matches.
                get { return (decimal)this[this.tabla.CODACCIONAUDITORIAColumn]; }
                set { this[this.tabla.CODACCIONAUDITORIAColumn] = value; }
            }
        }
    }
}
