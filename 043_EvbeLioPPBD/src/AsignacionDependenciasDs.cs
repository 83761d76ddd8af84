/*
 * Gives ASIGNACIONDEPENDENCIAS_TPP rows typed access. The DataSet creates its single table in the
 * constructor and keeps it in a field. The table builds its six columns, keeps each DataColumn in
 * a field, and overrides NewRowFromBuilder so every row it makes is an
 * ASIGNACIONDEPENDENCIAS_TPPRow. Each row caches its table when it is built and reads or writes
 * cells through the cached columns with a cast, so a DBNull cell makes a getter throw
 * InvalidCastException. A row made with NewASIGNACIONDEPENDENCIAS_TPPRow joins the table only when
 * it is passed to AddASIGNACIONDEPENDENCIAS_TPPRow.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado AsignacionDependenciasDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que AsignacionDependenciasBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class AsignacionDependenciasDs : DataSet
    {
        /// <summary>
        /// The ASIGNACIONDEPENDENCIAS_TPP property returns this exact instance from the field, with
        /// no name lookup in Tables.
        /// </summary>
        private ASIGNACIONDEPENDENCIAS_TPPDataTable tablaASIGNACIONDEPENDENCIAS_TPP;

        public AsignacionDependenciasDs()
        {
            this.DataSetName = "AsignacionDependenciasDs";
            this.tablaASIGNACIONDEPENDENCIAS_TPP = new ASIGNACIONDEPENDENCIAS_TPPDataTable();
            this.Tables.Add(this.tablaASIGNACIONDEPENDENCIAS_TPP);
        }

        public ASIGNACIONDEPENDENCIAS_TPPDataTable ASIGNACIONDEPENDENCIAS_TPP
        {
            get { return this.tablaASIGNACIONDEPENDENCIAS_TPP; }
        }

        [Serializable]
        public partial class ASIGNACIONDEPENDENCIAS_TPPDataTable : TypedTableBase<ASIGNACIONDEPENDENCIAS_TPPRow>
        {
            /// <summary>
            /// Column objects are cached so the row accessors index cells by DataColumn and skip a
            /// by-name search on each read.
            /// </summary>
            private DataColumn columnaNUMVINCULACION;
            private DataColumn columnaSECUENCIA;
            private DataColumn columnaFECHAINI;
            private DataColumn columnaFECHAFIN;
            private DataColumn columnaCODDEPENDENCIA;
            private DataColumn columnaCODCARGOEMPRESA;

            public ASIGNACIONDEPENDENCIAS_TPPDataTable()
            {
                // Column names must match the query's result columns, since DataAdapter.Fill maps
                // source columns to table columns by name; CODDEPENDENCIA and CODCARGOEMPRESA are
                // text while the other codes are decimal.
                this.TableName = "ASIGNACIONDEPENDENCIAS_TPP";
                this.columnaNUMVINCULACION = new DataColumn("NUMVINCULACION", typeof(decimal));
                this.Columns.Add(this.columnaNUMVINCULACION);
                this.columnaSECUENCIA = new DataColumn("SECUENCIA", typeof(decimal));
                this.Columns.Add(this.columnaSECUENCIA);
                this.columnaFECHAINI = new DataColumn("FECHAINI", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAINI);
                this.columnaFECHAFIN = new DataColumn("FECHAFIN", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAFIN);
                this.columnaCODDEPENDENCIA = new DataColumn("CODDEPENDENCIA", typeof(string));
                this.Columns.Add(this.columnaCODDEPENDENCIA);
                this.columnaCODCARGOEMPRESA = new DataColumn("CODCARGOEMPRESA", typeof(string));
                this.Columns.Add(this.columnaCODCARGOEMPRESA);
            }

            /// <summary>
            /// Serialization constructor that passes the stored state to DataTable's own
            /// deserialization constructor.
            /// </summary>
            protected ASIGNACIONDEPENDENCIAS_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NUMVINCULACIONColumn
            {
                get { return this.columnaNUMVINCULACION; }
            }

            public DataColumn SECUENCIAColumn
            {
                get { return this.columnaSECUENCIA; }
            }

            public DataColumn FECHAINIColumn
            {
                get { return this.columnaFECHAINI; }
            }

            public DataColumn FECHAFINColumn
            {
                get { return this.columnaFECHAFIN; }
            }

            public DataColumn CODDEPENDENCIAColumn
            {
                get { return this.columnaCODDEPENDENCIA; }
            }

            public DataColumn CODCARGOEMPRESAColumn
            {
                get { return this.columnaCODCARGOEMPRESA; }
            }

            /// <summary>
            /// Rows.Count includes rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ASIGNACIONDEPENDENCIAS_TPPRow this[int index]
            {
                get { return (ASIGNACIONDEPENDENCIAS_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// The returned row is detached: it has this table's schema but is not in Rows until it
            /// is added.
            /// </summary>
            public ASIGNACIONDEPENDENCIAS_TPPRow NewASIGNACIONDEPENDENCIAS_TPPRow()
            {
                return (ASIGNACIONDEPENDENCIAS_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws ArgumentException if the row belongs to another table or is already
            /// in this one.
            /// </summary>
            public void AddASIGNACIONDEPENDENCIAS_TPPRow(ASIGNACIONDEPENDENCIAS_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so copies keep the typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ASIGNACIONDEPENDENCIAS_TPPDataTable();
            }

            /// <summary>
            /// Every row this table creates, through NewRow or through a fill, is built here, which
            /// keeps the casts in the indexer and in NewASIGNACIONDEPENDENCIAS_TPPRow valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ASIGNACIONDEPENDENCIAS_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ASIGNACIONDEPENDENCIAS_TPPRow);
            }
        }

        public partial class ASIGNACIONDEPENDENCIAS_TPPRow : DataRow
        {
            private ASIGNACIONDEPENDENCIAS_TPPDataTable tabla;

            internal ASIGNACIONDEPENDENCIAS_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // Rows reach this constructor through the table's NewRowFromBuilder, so the cast
                // holds, and caching the table gives the properties direct access to its columns.
                this.tabla = (ASIGNACIONDEPENDENCIAS_TPPDataTable)this.Table;
            }

            public decimal NUMVINCULACION
            {
                // Unboxing DBNull throws InvalidCastException, and the same holds for every getter
                // in this row.
                get { return (decimal)this[this.tabla.NUMVINCULACIONColumn]; }
                set { this[this.tabla.NUMVINCULACIONColumn] = value; }
            }

            public decimal SECUENCIA
            {
                get { return (decimal)this[this.tabla.SECUENCIAColumn]; }
                set { this[this.tabla.SECUENCIAColumn] = value; }
            }

            /// <summary>
            /// FECHAINI and FECHAFIN are non-nullable DateTime, so a missing date cannot be read
            /// through these properties.
            /// </summary>
            public DateTime FECHAINI
            {
                get { return (DateTime)this[this.tabla.FECHAINIColumn]; }
                set { this[this.tabla.FECHAINIColumn] = value; }
            }

            public DateTime FECHAFIN
            {
                get { return (DateTime)this[this.tabla.FECHAFINColumn]; }
                set { this[this.tabla.FECHAFINColumn] = value; }
            }

            public string CODDEPENDENCIA
            {
                get { return (string)this[this.tabla.CODDEPENDENCIAColumn]; }
                set { this[this.tabla.CODDEPENDENCIAColumn] = value; }
            }

            public string CODCARGOEMPRESA
            {
                get { return (string)this[this.tabla.CODCARGOEMPRESAColumn]; }
                set { this[this.tabla.CODCARGOEMPRESAColumn] = value; }
            }
        }
    }
}
