/*
 * Defines a typed DataSet that owns one table, CENTROCOSTO_TPP, with twelve cost-center columns:
 * four strings and eight decimals. The DataSet constructor builds the table, and the table's own
 * constructor creates and registers every column, so callers get a complete schema to fill and
 * then read through typed row properties. The table overrides NewRowFromBuilder and GetRowType, so
 * the rows it creates are CENTROCOSTO_TPPRow objects. Each row caches its table and uses the
 * cached column objects in its getters and setters. The getters cast the raw cell, so a DBNull
 * cell must be checked with an Is...Null method before it is read.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado CentroCostoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que CentroCostoBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class CentroCostoDs : DataSet
    {
        /// <summary>
        /// Holds the same instance the constructor adds to Tables, so a change made through the
        /// CENTROCOSTO_TPP property is also visible through Tables["CENTROCOSTO_TPP"], and the
        /// reverse.
        /// </summary>
        private CENTROCOSTO_TPPDataTable tablaCENTROCOSTO_TPP;

        public CentroCostoDs()
        {
            // DataSetName becomes the root element name when the DataSet is written as XML with
            // WriteXml or WriteXmlSchema.
            this.DataSetName = "CentroCostoDs";
            this.tablaCENTROCOSTO_TPP = new CENTROCOSTO_TPPDataTable();
            // The table must be in Tables for DataSet-wide calls such as AcceptChanges,
            // HasChanges, GetChanges and WriteXml to include it.
            this.Tables.Add(this.tablaCENTROCOSTO_TPP);
        }

        public CENTROCOSTO_TPPDataTable CENTROCOSTO_TPP
        {
            get { return this.tablaCENTROCOSTO_TPP; }
        }

        [Serializable]
        public partial class CENTROCOSTO_TPPDataTable : TypedTableBase<CENTROCOSTO_TPPRow>
        {
            /// <summary>
            /// Each column field is assigned once in the constructor and returned by its ...Column
            /// property. The row accessors find cells through these objects rather than by name, so
            /// renaming a column does not break them.
            /// </summary>
            private DataColumn columnaCODCENTROCOSTO;
            private DataColumn columnaCENTROCOSTO;
            private DataColumn columnaCODCIUDAD;
            private DataColumn columnaCODSUCURSAL;
            private DataColumn columnaCODPADRE;
            private DataColumn columnaESGRUPO;
            private DataColumn columnaNIVEL;
            private DataColumn columnaCODARBOLFORMATO;
            private DataColumn columnaCODALTERNO;
            private DataColumn columnaZONA;
            private DataColumn columnaCODCENTROCOSTOTIPO;
            private DataColumn columnaACTIVO;

            public CENTROCOSTO_TPPDataTable()
            {
                this.TableName = "CENTROCOSTO_TPP";
                // Columns are added in a fixed order, so ordinals run from 0 for CODCENTROCOSTO to
                // 11 for ACTIVO, and any code that reads by position depends on that order. No
                // primary key or unique constraint is declared, so duplicate CODCENTROCOSTO values
                // are accepted, and every column allows DBNull.
                this.columnaCODCENTROCOSTO = new DataColumn("CODCENTROCOSTO", typeof(string));
                this.Columns.Add(this.columnaCODCENTROCOSTO);
                this.columnaCENTROCOSTO = new DataColumn("CENTROCOSTO", typeof(string));
                this.Columns.Add(this.columnaCENTROCOSTO);
                // A value assigned to a decimal column is converted to decimal when it is stored;
                // for example, an int 5 is stored as 5m. A value that cannot be converted makes
                // the assignment throw an ArgumentException.
                this.columnaCODCIUDAD = new DataColumn("CODCIUDAD", typeof(decimal));
                this.Columns.Add(this.columnaCODCIUDAD);
                this.columnaCODSUCURSAL = new DataColumn("CODSUCURSAL", typeof(decimal));
                this.Columns.Add(this.columnaCODSUCURSAL);
                this.columnaCODPADRE = new DataColumn("CODPADRE", typeof(decimal));
                this.Columns.Add(this.columnaCODPADRE);
                this.columnaESGRUPO = new DataColumn("ESGRUPO", typeof(string));
                this.Columns.Add(this.columnaESGRUPO);
                this.columnaNIVEL = new DataColumn("NIVEL", typeof(decimal));
                this.Columns.Add(this.columnaNIVEL);
                this.columnaCODARBOLFORMATO = new DataColumn("CODARBOLFORMATO", typeof(decimal));
                this.Columns.Add(this.columnaCODARBOLFORMATO);
                this.columnaCODALTERNO = new DataColumn("CODALTERNO", typeof(decimal));
                this.Columns.Add(this.columnaCODALTERNO);
                this.columnaZONA = new DataColumn("ZONA", typeof(decimal));
                this.Columns.Add(this.columnaZONA);
                this.columnaCODCENTROCOSTOTIPO = new DataColumn("CODCENTROCOSTOTIPO", typeof(decimal));
                this.Columns.Add(this.columnaCODCENTROCOSTOTIPO);
                this.columnaACTIVO = new DataColumn("ACTIVO", typeof(string));
                this.Columns.Add(this.columnaACTIVO);
            }

            /// <summary>
            /// This constructor only passes info and context to the base constructor; it does not
            /// run the column setup done by the parameterless constructor.
            /// </summary>
            protected CENTROCOSTO_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODCENTROCOSTOColumn
            {
                get { return this.columnaCODCENTROCOSTO; }
            }

            public DataColumn CENTROCOSTOColumn
            {
                get { return this.columnaCENTROCOSTO; }
            }

            public DataColumn CODCIUDADColumn
            {
                get { return this.columnaCODCIUDAD; }
            }

            public DataColumn CODSUCURSALColumn
            {
                get { return this.columnaCODSUCURSAL; }
            }

            public DataColumn CODPADREColumn
            {
                get { return this.columnaCODPADRE; }
            }

            public DataColumn ESGRUPOColumn
            {
                get { return this.columnaESGRUPO; }
            }

            public DataColumn NIVELColumn
            {
                get { return this.columnaNIVEL; }
            }

            public DataColumn CODARBOLFORMATOColumn
            {
                get { return this.columnaCODARBOLFORMATO; }
            }

            public DataColumn CODALTERNOColumn
            {
                get { return this.columnaCODALTERNO; }
            }

            public DataColumn ZONAColumn
            {
                get { return this.columnaZONA; }
            }

            public DataColumn CODCENTROCOSTOTIPOColumn
            {
                get { return this.columnaCODCENTROCOSTOTIPO; }
            }

            public DataColumn ACTIVOColumn
            {
                get { return this.columnaACTIVO; }
            }

            /// <summary>
            /// Rows.Count also counts rows marked Deleted until AcceptChanges removes them. For
            /// example, three rows with one of them deleted still give a Count of 3.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The index is a position in Rows, from 0 to Count-1; outside that range the
            /// collection throws IndexOutOfRangeException. A deleted row still holds its position,
            /// but reading its cells throws DeletedRowInaccessibleException.
            /// </summary>
            public CENTROCOSTO_TPPRow this[int index]
            {
                get { return (CENTROCOSTO_TPPRow)this.Rows[index]; }
            }

            public CENTROCOSTO_TPPRow NewCENTROCOSTO_TPPRow()
            {
                // NewRow goes through the NewRowFromBuilder override, so this cast holds. The
                // returned row is detached, and every cell is DBNull because no column has a
                // default value, until the row is added with AddCENTROCOSTO_TPPRow.
                return (CENTROCOSTO_TPPRow)this.NewRow();
            }

            public void AddCENTROCOSTO_TPPRow(CENTROCOSTO_TPPRow row)
            {
                // Rows.Add throws ArgumentException if the row already belongs to this table or to
                // another one. Otherwise it attaches the row with RowState Added and raises the
                // table's row-change events.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy create the new table through CreateInstance, so a clone or copy
                // is again a CENTROCOSTO_TPPDataTable and not a plain DataTable.
                return new CENTROCOSTO_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // DataTable calls this override for every row it creates, including rows added by
                // Fill, Load or ImportRow. That makes each row in Rows a CENTROCOSTO_TPPRow, which
                // the indexer's cast relies on.
                return new CENTROCOSTO_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                // Tells DataTable which element type to use when it builds row arrays, so, for
                // example, the array returned by Select can be cast to CENTROCOSTO_TPPRow[].
                return typeof(CENTROCOSTO_TPPRow);
            }
        }

        public partial class CENTROCOSTO_TPPRow : DataRow
        {
            /// <summary>
            /// Cached in the constructor so that each accessor reaches the column objects without
            /// casting Table again.
            /// </summary>
            private CENTROCOSTO_TPPDataTable tabla;

            internal CENTROCOSTO_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // The builder has already bound the row to its table when the base constructor
                // returns. The cast holds for rows created through this table's NewRowFromBuilder.
                this.tabla = (CENTROCOSTO_TPPDataTable)this.Table;
            }

            public string CODCENTROCOSTO
            {
                // The cast throws InvalidCastException when the cell holds DBNull, as it does in a
                // freshly created row or when the source value was null; call IsCodCentroCostoNull
                // first. The setter stores the value and changes an Unchanged row to Modified.
                get { return (string)this[this.tabla.CODCENTROCOSTOColumn]; }
                set { this[this.tabla.CODCENTROCOSTOColumn] = value; }
            }

            public string CENTROCOSTO
            {
                get { return (string)this[this.tabla.CENTROCOSTOColumn]; }
                set { this[this.tabla.CENTROCOSTOColumn] = value; }
            }

            public decimal CODCIUDAD
            {
                // Unboxing to decimal throws if the cell is DBNull, so a cost center loaded
                // without a CODCIUDAD value makes this getter throw; guard the read with
                // IsCodCiudadNull.
                get { return (decimal)this[this.tabla.CODCIUDADColumn]; }
                set { this[this.tabla.CODCIUDADColumn] = value; }
            }

            public decimal CODSUCURSAL
            {
                get { return (decimal)this[this.tabla.CODSUCURSALColumn]; }
                set { this[this.tabla.CODSUCURSALColumn] = value; }
            }

            public decimal CODPADRE
            {
                get { return (decimal)this[this.tabla.CODPADREColumn]; }
                set { this[this.tabla.CODPADREColumn] = value; }
            }

            public string ESGRUPO
            {
                get { return (string)this[this.tabla.ESGRUPOColumn]; }
                set { this[this.tabla.ESGRUPOColumn] = value; }
            }

            public decimal NIVEL
            {
                get { return (decimal)this[this.tabla.NIVELColumn]; }
                set { this[this.tabla.NIVELColumn] = value; }
            }

            public decimal CODARBOLFORMATO
            {
                get { return (decimal)this[this.tabla.CODARBOLFORMATOColumn]; }
                set { this[this.tabla.CODARBOLFORMATOColumn] = value; }
            }

            public decimal CODALTERNO
            {
                get { return (decimal)this[this.tabla.CODALTERNOColumn]; }
                set { this[this.tabla.CODALTERNOColumn] = value; }
            }

            public decimal ZONA
            {
                get { return (decimal)this[this.tabla.ZONAColumn]; }
                set { this[this.tabla.ZONAColumn] = value; }
            }

            public decimal CODCENTROCOSTOTIPO
            {
                get { return (decimal)this[this.tabla.CODCENTROCOSTOTIPOColumn]; }
                set { this[this.tabla.CODCENTROCOSTOTIPOColumn] = value; }
            }

            public string ACTIVO
            {
                get { return (string)this[this.tabla.ACTIVOColumn]; }
                set { this[this.tabla.ACTIVOColumn] = value; }
            }

            // the names (and Is*Null checks) under which 055's CentroCostoUC reads these same columns; it shows the parent
            // and alternate codes as text
            public string CodCentroCosto { get { return this.CODCENTROCOSTO; } }
            /// <summary>
            /// Each Is...Null helper tests the stored cell for DBNull without casting it, which
            /// makes it the guard to call before the matching getter.
            /// </summary>
            public bool IsCodCentroCostoNull() { return this.IsNull(this.tabla.CODCENTROCOSTOColumn); }
            public string CentroCosto { get { return this.CENTROCOSTO; } }
            public bool IsCentroCostoNull() { return this.IsNull(this.tabla.CENTROCOSTOColumn); }
            public decimal CodCiudad { get { return this.CODCIUDAD; } }
            public bool IsCodCiudadNull() { return this.IsNull(this.tabla.CODCIUDADColumn); }
            public decimal CodSucursal { get { return this.CODSUCURSAL; } }
            public bool IsCodSucursalNull() { return this.IsNull(this.tabla.CODSUCURSALColumn); }
            /// <summary>
            /// Unlike the other read-only mirrors, CodPadre converts the decimal cell to text with
            /// the current culture instead of casting it, so it does not throw on DBNull. A null
            /// cell gives an empty string, 105m gives "105", and 12.5m gives "12,5" under a culture
            /// that uses a decimal comma.
            /// </summary>
            public string CodPadre { get { return System.Convert.ToString(this[this.tabla.CODPADREColumn]); } }
            public bool IsCodPadreNull() { return this.IsNull(this.tabla.CODPADREColumn); }
            public string EsGrupo { get { return this.ESGRUPO; } }
            public bool IsEsGrupoNull() { return this.IsNull(this.tabla.ESGRUPOColumn); }
            public decimal Nivel { get { return this.NIVEL; } }
            public bool IsNivelNull() { return this.IsNull(this.tabla.NIVELColumn); }
            public decimal CodArbolFormato { get { return this.CODARBOLFORMATO; } }
            public bool IsCodArbolFormatoNull() { return this.IsNull(this.tabla.CODARBOLFORMATOColumn); }
            /// <summary>
            /// CodAlterno converts in the same culture-dependent way as CodPadre, so a DBNull cell
            /// returns an empty string instead of throwing, and IsCodAlternoNull is needed to tell
            /// a null value apart from an empty one.
            /// </summary>
            public string CodAlterno { get { return System.Convert.ToString(this[this.tabla.CODALTERNOColumn]); } }
            public bool IsCodAlternoNull() { return this.IsNull(this.tabla.CODALTERNOColumn); }
            public decimal Zona { get { return this.ZONA; } }
            public bool IsZonaNull() { return this.IsNull(this.tabla.ZONAColumn); }
            public decimal CodCentroCostoTipo { get { return this.CODCENTROCOSTOTIPO; } }
            public bool IsCodCentroCostoTipoNull() { return this.IsNull(this.tabla.CODCENTROCOSTOTIPOColumn); }
            public string Activo { get { return this.ACTIVO; } }
            public bool IsActivoNull() { return this.IsNull(this.tabla.ACTIVOColumn); }
        }
    }
}
