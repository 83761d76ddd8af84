/*
 * Defines an in-memory typed DataSet of six tables with decimal, string and DateTime columns, each
 * paired with a typed row class. The DataSet constructor creates the tables in a fixed order and
 * registers them in Tables. Each table's constructor creates its columns, and each row caches its
 * table to reach those columns through typed properties. Rows come from a table's New...Row
 * method, which runs through DataTable.NewRow and the NewRowFromBuilder override, and join the
 * table on Add. Three tables also have Add overloads that copy a key value from a given parent
 * row, but no DataRelation or constraint links the tables, so these keys are never checked.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado IncrementoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class IncrementoDs : DataSet
    {
        /// <summary>
        /// The six table fields are assigned only in the constructor and are the same objects held
        /// in Tables, so the typed properties and lookups by name in Tables return identical
        /// instances.
        /// </summary>
        private EMBARGOINCREMENTO_TCLDataTable tablaEMBARGOINCREMENTO_TCL;
        private INCREMENTOTIPO_TCLDataTable tablaINCREMENTOTIPO_TCL;
        private INCREMENTOAPLICADO_TCLDataTable tablaINCREMENTOAPLICADO_TCL;
        private INCREMENTOAPLICADODET_TCLDataTable tablaINCREMENTOAPLICADODET_TCL;
        private IncrementoXTipoDataTable tablaIncrementoXTipo;
        private INCREMENTO_TCLDataTable tablaINCREMENTO_TCL;

        public IncrementoDs()
        {
            // DataSetName is the name the DataSet reports, and it is the root element when the
            // DataSet is written as XML.
            this.DataSetName = "IncrementoDs";
            // The tables are added in this order, which sets their index in Tables:
            // EMBARGOINCREMENTO_TCL is Tables[0] and INCREMENTO_TCL is Tables[5]. Each table has a
            // distinct name, as Tables requires.
            this.tablaEMBARGOINCREMENTO_TCL = new EMBARGOINCREMENTO_TCLDataTable();
            this.Tables.Add(this.tablaEMBARGOINCREMENTO_TCL);
            this.tablaINCREMENTOTIPO_TCL = new INCREMENTOTIPO_TCLDataTable();
            this.Tables.Add(this.tablaINCREMENTOTIPO_TCL);
            this.tablaINCREMENTOAPLICADO_TCL = new INCREMENTOAPLICADO_TCLDataTable();
            this.Tables.Add(this.tablaINCREMENTOAPLICADO_TCL);
            this.tablaINCREMENTOAPLICADODET_TCL = new INCREMENTOAPLICADODET_TCLDataTable();
            this.Tables.Add(this.tablaINCREMENTOAPLICADODET_TCL);
            this.tablaIncrementoXTipo = new IncrementoXTipoDataTable();
            this.Tables.Add(this.tablaIncrementoXTipo);
            this.tablaINCREMENTO_TCL = new INCREMENTO_TCLDataTable();
            this.Tables.Add(this.tablaINCREMENTO_TCL);
        }

        /// <summary>
        /// Each table property is read-only and returns the instance built in the constructor; the
        /// table itself can still gain rows and columns.
        /// </summary>
        public EMBARGOINCREMENTO_TCLDataTable EMBARGOINCREMENTO_TCL
        {
            get { return this.tablaEMBARGOINCREMENTO_TCL; }
        }

        public INCREMENTOTIPO_TCLDataTable INCREMENTOTIPO_TCL
        {
            get { return this.tablaINCREMENTOTIPO_TCL; }
        }

        public INCREMENTOAPLICADO_TCLDataTable INCREMENTOAPLICADO_TCL
        {
            get { return this.tablaINCREMENTOAPLICADO_TCL; }
        }

        public INCREMENTOAPLICADODET_TCLDataTable INCREMENTOAPLICADODET_TCL
        {
            get { return this.tablaINCREMENTOAPLICADODET_TCL; }
        }

        public IncrementoXTipoDataTable IncrementoXTipo
        {
            get { return this.tablaIncrementoXTipo; }
        }

        public INCREMENTO_TCLDataTable INCREMENTO_TCL
        {
            get { return this.tablaINCREMENTO_TCL; }
        }

        [Serializable]
        public partial class EMBARGOINCREMENTO_TCLDataTable : TypedTableBase<EMBARGOINCREMENTO_TCLRow>
        {
            /// <summary>
            /// Seven columns: three decimal codes, the decimal VALOR and three DateTime stamps.
            /// Each field keeps the same DataColumn that is registered in Columns, so the row
            /// accessors avoid lookup by name.
            /// </summary>
            private DataColumn columnaNUMVINCULACION;
            private DataColumn columnaNUMEMBARGO;
            private DataColumn columnaCODINCREMENTOTIPO;
            private DataColumn columnaVALOR;
            private DataColumn columnaFECHA;
            private DataColumn columnaFECHACREACION;
            private DataColumn columnaFECHAMODIFICACION;

            public EMBARGOINCREMENTO_TCLDataTable()
            {
                this.TableName = "EMBARGOINCREMENTO_TCL";
                // The order of these Add calls sets ItemArray positions: NUMVINCULACION 0,
                // NUMEMBARGO 1, CODINCREMENTOTIPO 2, VALOR 3, FECHA 4, FECHACREACION 5,
                // FECHAMODIFICACION 6. No column is marked non-nullable, unique or key, so rows
                // with repeated codes or missing values are accepted.
                this.columnaNUMVINCULACION = new DataColumn("NUMVINCULACION", typeof(decimal));
                this.Columns.Add(this.columnaNUMVINCULACION);
                this.columnaNUMEMBARGO = new DataColumn("NUMEMBARGO", typeof(decimal));
                this.Columns.Add(this.columnaNUMEMBARGO);
                this.columnaCODINCREMENTOTIPO = new DataColumn("CODINCREMENTOTIPO", typeof(decimal));
                this.Columns.Add(this.columnaCODINCREMENTOTIPO);
                this.columnaVALOR = new DataColumn("VALOR", typeof(decimal));
                this.Columns.Add(this.columnaVALOR);
                this.columnaFECHA = new DataColumn("FECHA", typeof(DateTime));
                this.Columns.Add(this.columnaFECHA);
                this.columnaFECHACREACION = new DataColumn("FECHACREACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHACREACION);
                this.columnaFECHAMODIFICACION = new DataColumn("FECHAMODIFICACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAMODIFICACION);
            }

            /// <summary>
            /// Rebuilds the table from serialization data by delegating to the DataTable base
            /// constructor.
            /// </summary>
            protected EMBARGOINCREMENTO_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// The column properties return the cached DataColumn objects, for use with row
            /// indexers, IsNull and other column-based calls without name strings.
            /// </summary>
            public DataColumn NUMVINCULACIONColumn
            {
                get { return this.columnaNUMVINCULACION; }
            }

            public DataColumn NUMEMBARGOColumn
            {
                get { return this.columnaNUMEMBARGO; }
            }

            public DataColumn CODINCREMENTOTIPOColumn
            {
                get { return this.columnaCODINCREMENTOTIPO; }
            }

            public DataColumn VALORColumn
            {
                get { return this.columnaVALOR; }
            }

            public DataColumn FECHAColumn
            {
                get { return this.columnaFECHA; }
            }

            public DataColumn FECHACREACIONColumn
            {
                get { return this.columnaFECHACREACION; }
            }

            public DataColumn FECHAMODIFICACIONColumn
            {
                get { return this.columnaFECHAMODIFICACION; }
            }

            /// <summary>
            /// Reads Rows.Count, so deleted rows that have not been accepted are still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The index must be within 0..Count-1, or the row collection throws. The cast holds
            /// because NewRowFromBuilder builds every row of this table.
            /// </summary>
            public EMBARGOINCREMENTO_TCLRow this[int index]
            {
                get { return (EMBARGOINCREMENTO_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with every column set to DBNull; it is not counted until one
            /// of the Add methods adds it.
            /// </summary>
            public EMBARGOINCREMENTO_TCLRow NewEMBARGOINCREMENTO_TCLRow()
            {
                return (EMBARGOINCREMENTO_TCLRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row already belongs to this or another table.
            /// </summary>
            public void AddEMBARGOINCREMENTO_TCLRow(EMBARGOINCREMENTO_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Builds, fills and adds a row in one call. Values are assigned by column name, so
            /// parameter order need not match column order: FECHA comes before VALOR here but is
            /// stored at index 4, while VALOR goes to index 3. With a null parent row,
            /// CODINCREMENTOTIPO stays DBNull and its getter throws on the returned row.
            /// </summary>
            public EMBARGOINCREMENTO_TCLRow AddEMBARGOINCREMENTO_TCLRow(decimal NUMVINCULACION, decimal NUMEMBARGO, INCREMENTOTIPO_TCLRow parentINCREMENTOTIPO_TCLRowByFK, DateTime FECHA, decimal VALOR, DateTime FECHACREACION, DateTime FECHAMODIFICACION)
            {
                EMBARGOINCREMENTO_TCLRow row = (EMBARGOINCREMENTO_TCLRow)this.NewRow();
                row["NUMVINCULACION"] = NUMVINCULACION;
                row["NUMEMBARGO"] = NUMEMBARGO;
                // Only the parent's CODINCREMENTOTIPO value is copied, read by name from the
                // parent. Nothing checks that the parent belongs to this DataSet or that the code
                // exists in INCREMENTOTIPO_TCL.
                if (parentINCREMENTOTIPO_TCLRowByFK != null)
                    row["CODINCREMENTOTIPO"] = parentINCREMENTOTIPO_TCLRowByFK["CODINCREMENTOTIPO"];
                row["FECHA"] = FECHA;
                row["VALOR"] = VALOR;
                row["FECHACREACION"] = FECHACREACION;
                row["FECHAMODIFICACION"] = FECHAMODIFICACION;
                // The row is added only after every field is set, so it enters Rows fully
                // populated; if Rows.Add throws, the exception propagates and the row stays
                // detached.
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Lets Clone and Copy produce this typed table, keeping the column fields and
            /// accessors on the copy.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EMBARGOINCREMENTO_TCLDataTable();
            }

            /// <summary>
            /// NewRow runs through this override, which makes the casts in
            /// NewEMBARGOINCREMENTO_TCLRow and the Add overload succeed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EMBARGOINCREMENTO_TCLRow(builder);
            }

            /// <summary>
            /// Tells the DataTable base which row class this table creates.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(EMBARGOINCREMENTO_TCLRow);
            }
        }

        public partial class EMBARGOINCREMENTO_TCLRow : DataRow
        {
            private EMBARGOINCREMENTO_TCLDataTable tabla;

            internal EMBARGOINCREMENTO_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table as its typed class; the builder already ties the row to
                // this table before it is added.
                this.tabla = (EMBARGOINCREMENTO_TCLDataTable)this.Table;
            }

            /// <summary>
            /// The getter unboxes the stored object to decimal. On a DBNull field the cast throws
            /// InvalidCastException, so callers test IsNUMVINCULACIONNull first. The setter stores
            /// through the cached column.
            /// </summary>
            public decimal NUMVINCULACION
            {
                get { return (decimal)this[this.tabla.NUMVINCULACIONColumn]; }
                set { this[this.tabla.NUMVINCULACIONColumn] = value; }
            }

            public decimal NUMEMBARGO
            {
                get { return (decimal)this[this.tabla.NUMEMBARGOColumn]; }
                set { this[this.tabla.NUMEMBARGOColumn] = value; }
            }

            /// <summary>
            /// CODINCREMENTOTIPO is DBNull after the Add overload runs without a parent row, so
            /// reading it there throws.
            /// </summary>
            public decimal CODINCREMENTOTIPO
            {
                get { return (decimal)this[this.tabla.CODINCREMENTOTIPOColumn]; }
                set { this[this.tabla.CODINCREMENTOTIPOColumn] = value; }
            }

            public decimal VALOR
            {
                get { return (decimal)this[this.tabla.VALORColumn]; }
                set { this[this.tabla.VALORColumn] = value; }
            }

            /// <summary>
            /// DateTime getters follow the same rule: reading a DBNull date throws, so a missing
            /// FECHA must be tested with IsFECHANull rather than compared with a default date.
            /// </summary>
            public DateTime FECHA
            {
                get { return (DateTime)this[this.tabla.FECHAColumn]; }
                set { this[this.tabla.FECHAColumn] = value; }
            }

            public DateTime FECHACREACION
            {
                get { return (DateTime)this[this.tabla.FECHACREACIONColumn]; }
                set { this[this.tabla.FECHACREACIONColumn] = value; }
            }

            public DateTime FECHAMODIFICACION
            {
                get { return (DateTime)this[this.tabla.FECHAMODIFICACIONColumn]; }
                set { this[this.tabla.FECHAMODIFICACIONColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null and Set...Null pair lets callers test and clear a field without
            /// triggering the getter's cast.
            /// </summary>
            public bool IsNUMVINCULACIONNull()
            {
                return this.IsNull(this.tabla.NUMVINCULACIONColumn);
            }

            /// <summary>
            /// DBNull is accepted because the column keeps AllowDBNull true. After this call the
            /// NUMVINCULACION getter throws until a value is set again.
            /// </summary>
            public void SetNUMVINCULACIONNull()
            {
                this[this.tabla.NUMVINCULACIONColumn] = DBNull.Value;
            }

            public bool IsNUMEMBARGONull()
            {
                return this.IsNull(this.tabla.NUMEMBARGOColumn);
            }

            public void SetNUMEMBARGONull()
            {
                this[this.tabla.NUMEMBARGOColumn] = DBNull.Value;
            }

            public bool IsCODINCREMENTOTIPONull()
            {
                return this.IsNull(this.tabla.CODINCREMENTOTIPOColumn);
            }

            public void SetCODINCREMENTOTIPONull()
            {
                this[this.tabla.CODINCREMENTOTIPOColumn] = DBNull.Value;
            }

            public bool IsVALORNull()
            {
                return this.IsNull(this.tabla.VALORColumn);
            }

            public void SetVALORNull()
            {
                this[this.tabla.VALORColumn] = DBNull.Value;
            }

            public bool IsFECHANull()
            {
                return this.IsNull(this.tabla.FECHAColumn);
            }

            public void SetFECHANull()
            {
                this[this.tabla.FECHAColumn] = DBNull.Value;
            }

            public bool IsFECHACREACIONNull()
            {
                return this.IsNull(this.tabla.FECHACREACIONColumn);
            }

            public void SetFECHACREACIONNull()
            {
                this[this.tabla.FECHACREACIONColumn] = DBNull.Value;
            }

            public bool IsFECHAMODIFICACIONNull()
            {
                return this.IsNull(this.tabla.FECHAMODIFICACIONColumn);
            }

            public void SetFECHAMODIFICACIONNull()
            {
                this[this.tabla.FECHAMODIFICACIONColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class INCREMENTOTIPO_TCLDataTable : TypedTableBase<INCREMENTOTIPO_TCLRow>
        {
            /// <summary>
            /// Eight columns: decimal Valor, CODINCREMENTO and CODINCREMENTOTIPO, then five
            /// strings. CODINCREMENTOTIPO is the column that the Add overloads of
            /// EMBARGOINCREMENTO_TCL and INCREMENTOAPLICADO_TCL read by name from a row of this
            /// table.
            /// </summary>
            private DataColumn columnaValor;
            private DataColumn columnaCODINCREMENTO;
            private DataColumn columnaCODINCREMENTOTIPO;
            private DataColumn columnaESTADO;
            private DataColumn columnaINCREMENTO;
            private DataColumn columnaINCREMENTOTIPO;
            private DataColumn columnaDESCRIPCION;
            private DataColumn columnaVALORTIPO;

            public INCREMENTOTIPO_TCLDataTable()
            {
                this.TableName = "INCREMENTOTIPO_TCL";
                // Column order sets ItemArray positions: Valor 0, CODINCREMENTO 1,
                // CODINCREMENTOTIPO 2, ESTADO 3, INCREMENTO 4, INCREMENTOTIPO 5, DESCRIPCION 6,
                // VALORTIPO 7. All columns allow DBNull.
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaCODINCREMENTO = new DataColumn("CODINCREMENTO", typeof(decimal));
                this.Columns.Add(this.columnaCODINCREMENTO);
                this.columnaCODINCREMENTOTIPO = new DataColumn("CODINCREMENTOTIPO", typeof(decimal));
                this.Columns.Add(this.columnaCODINCREMENTOTIPO);
                this.columnaESTADO = new DataColumn("ESTADO", typeof(string));
                this.Columns.Add(this.columnaESTADO);
                this.columnaINCREMENTO = new DataColumn("INCREMENTO", typeof(string));
                this.Columns.Add(this.columnaINCREMENTO);
                this.columnaINCREMENTOTIPO = new DataColumn("INCREMENTOTIPO", typeof(string));
                this.Columns.Add(this.columnaINCREMENTOTIPO);
                this.columnaDESCRIPCION = new DataColumn("DESCRIPCION", typeof(string));
                this.Columns.Add(this.columnaDESCRIPCION);
                this.columnaVALORTIPO = new DataColumn("VALORTIPO", typeof(string));
                this.Columns.Add(this.columnaVALORTIPO);
            }

            /// <summary>
            /// Rebuilds the table from serialization data through the DataTable base constructor.
            /// </summary>
            protected INCREMENTOTIPO_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn CODINCREMENTOColumn
            {
                get { return this.columnaCODINCREMENTO; }
            }

            public DataColumn CODINCREMENTOTIPOColumn
            {
                get { return this.columnaCODINCREMENTOTIPO; }
            }

            public DataColumn ESTADOColumn
            {
                get { return this.columnaESTADO; }
            }

            public DataColumn INCREMENTOColumn
            {
                get { return this.columnaINCREMENTO; }
            }

            public DataColumn INCREMENTOTIPOColumn
            {
                get { return this.columnaINCREMENTOTIPO; }
            }

            public DataColumn DESCRIPCIONColumn
            {
                get { return this.columnaDESCRIPCION; }
            }

            public DataColumn VALORTIPOColumn
            {
                get { return this.columnaVALORTIPO; }
            }

            /// <summary>
            /// Reads Rows.Count, so deleted rows that have not been accepted are still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because every row here comes from NewRowFromBuilder; an index outside
            /// 0..Count-1 throws.
            /// </summary>
            public INCREMENTOTIPO_TCLRow this[int index]
            {
                get { return (INCREMENTOTIPO_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// The row starts with DBNull in all eight columns and is detached until added.
            /// </summary>
            public INCREMENTOTIPO_TCLRow NewINCREMENTOTIPO_TCLRow()
            {
                return (INCREMENTOTIPO_TCLRow)this.NewRow();
            }

            public void AddINCREMENTOTIPO_TCLRow(INCREMENTOTIPO_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Fills only four of the eight columns, by name; Valor, CODINCREMENTO, ESTADO and
            /// INCREMENTO stay DBNull, so their getters throw on the returned row until set. For
            /// example, arguments (5, "A", "B", "C") give CODINCREMENTOTIPO 5, INCREMENTOTIPO "A",
            /// DESCRIPCION "B" and VALORTIPO "C".
            /// </summary>
            public INCREMENTOTIPO_TCLRow AddINCREMENTOTIPO_TCLRow(decimal CODINCREMENTOTIPO, string INCREMENTOTIPO, string DESCRIPCION, string VALORTIPO)
            {
                INCREMENTOTIPO_TCLRow row = (INCREMENTOTIPO_TCLRow)this.NewRow();
                row["CODINCREMENTOTIPO"] = CODINCREMENTOTIPO;
                row["INCREMENTOTIPO"] = INCREMENTOTIPO;
                row["DESCRIPCION"] = DESCRIPCION;
                row["VALORTIPO"] = VALORTIPO;
                // No key or unique constraint is declared, so a second row with the same
                // CODINCREMENTOTIPO is accepted.
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Lets Clone and Copy keep this typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new INCREMENTOTIPO_TCLDataTable();
            }

            /// <summary>
            /// NewRow runs through this override, so NewINCREMENTOTIPO_TCLRow and the Add overload
            /// get typed rows.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new INCREMENTOTIPO_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(INCREMENTOTIPO_TCLRow);
            }
        }

        public partial class INCREMENTOTIPO_TCLRow : DataRow
        {
            private INCREMENTOTIPO_TCLDataTable tabla;

            internal INCREMENTOTIPO_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table as its typed class, taken from the builder.
                this.tabla = (INCREMENTOTIPO_TCLDataTable)this.Table;
            }

            /// <summary>
            /// Valor is not set by the four-argument Add overload, so on rows built that way this
            /// getter throws until a value is stored.
            /// </summary>
            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public decimal CODINCREMENTO
            {
                get { return (decimal)this[this.tabla.CODINCREMENTOColumn]; }
                set { this[this.tabla.CODINCREMENTOColumn] = value; }
            }

            /// <summary>
            /// This value is what the Add overloads of EMBARGOINCREMENTO_TCL and
            /// INCREMENTOAPLICADO_TCL copy into their own CODINCREMENTOTIPO.
            /// </summary>
            public decimal CODINCREMENTOTIPO
            {
                get { return (decimal)this[this.tabla.CODINCREMENTOTIPOColumn]; }
                set { this[this.tabla.CODINCREMENTOTIPOColumn] = value; }
            }

            /// <summary>
            /// String getters cast as well: a DBNull field throws InvalidCastException rather than
            /// returning null, so test IsESTADONull first.
            /// </summary>
            public string ESTADO
            {
                get { return (string)this[this.tabla.ESTADOColumn]; }
                set { this[this.tabla.ESTADOColumn] = value; }
            }

            public string INCREMENTO
            {
                get { return (string)this[this.tabla.INCREMENTOColumn]; }
                set { this[this.tabla.INCREMENTOColumn] = value; }
            }

            public string INCREMENTOTIPO
            {
                get { return (string)this[this.tabla.INCREMENTOTIPOColumn]; }
                set { this[this.tabla.INCREMENTOTIPOColumn] = value; }
            }

            public string DESCRIPCION
            {
                get { return (string)this[this.tabla.DESCRIPCIONColumn]; }
                set { this[this.tabla.DESCRIPCIONColumn] = value; }
            }

            public string VALORTIPO
            {
                get { return (string)this[this.tabla.VALORTIPOColumn]; }
                set { this[this.tabla.VALORTIPOColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null and Set...Null pair tests or clears its field without going through
            /// the getter's cast.
            /// </summary>
            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            /// <summary>
            /// Clearing Valor leaves the row as the four-argument Add overload builds it; the Valor
            /// getter throws until a new value is stored.
            /// </summary>
            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsCODINCREMENTONull()
            {
                return this.IsNull(this.tabla.CODINCREMENTOColumn);
            }

            public void SetCODINCREMENTONull()
            {
                this[this.tabla.CODINCREMENTOColumn] = DBNull.Value;
            }

            public bool IsCODINCREMENTOTIPONull()
            {
                return this.IsNull(this.tabla.CODINCREMENTOTIPOColumn);
            }

            public void SetCODINCREMENTOTIPONull()
            {
                this[this.tabla.CODINCREMENTOTIPOColumn] = DBNull.Value;
            }

            public bool IsESTADONull()
            {
                return this.IsNull(this.tabla.ESTADOColumn);
            }

            public void SetESTADONull()
            {
                this[this.tabla.ESTADOColumn] = DBNull.Value;
            }

            public bool IsINCREMENTONull()
            {
                return this.IsNull(this.tabla.INCREMENTOColumn);
            }

            public void SetINCREMENTONull()
            {
                this[this.tabla.INCREMENTOColumn] = DBNull.Value;
            }

            public bool IsINCREMENTOTIPONull()
            {
                return this.IsNull(this.tabla.INCREMENTOTIPOColumn);
            }

            public void SetINCREMENTOTIPONull()
            {
                this[this.tabla.INCREMENTOTIPOColumn] = DBNull.Value;
            }

            public bool IsDESCRIPCIONNull()
            {
                return this.IsNull(this.tabla.DESCRIPCIONColumn);
            }

            public void SetDESCRIPCIONNull()
            {
                this[this.tabla.DESCRIPCIONColumn] = DBNull.Value;
            }

            public bool IsVALORTIPONull()
            {
                return this.IsNull(this.tabla.VALORTIPOColumn);
            }

            public void SetVALORTIPONull()
            {
                this[this.tabla.VALORTIPOColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class INCREMENTOAPLICADO_TCLDataTable : TypedTableBase<INCREMENTOAPLICADO_TCLRow>
        {
            /// <summary>
            /// Twelve column fields, but the constructor adds a thirteenth column,
            /// FECHAMODIFICACION, with no field, column property or typed row accessor; that column
            /// is reached only by name or index.
            /// </summary>
            private DataColumn columnaCODINCREMENTO;
            private DataColumn columnaCODINCREMENTOAPLICADO;
            private DataColumn columnaCODINCREMENTOTIPO;
            private DataColumn columnaINCREMENTO;
            private DataColumn columnaVALOR;
            private DataColumn columnaVALORBASE;
            private DataColumn columnaFECHAINICIAL;
            private DataColumn columnaFECHAFINAL;
            private DataColumn columnaESTADO;
            private DataColumn columnaTIPOVALOR;
            private DataColumn columnaOBSERVACIONES;
            private DataColumn columnaFECHACREACION;

            public INCREMENTOAPLICADO_TCLDataTable()
            {
                this.TableName = "INCREMENTOAPLICADO_TCL";
                // Column order: CODINCREMENTO 0, CODINCREMENTOAPLICADO 1, CODINCREMENTOTIPO 2,
                // INCREMENTO 3, VALOR 4, VALORBASE 5, FECHAINICIAL 6, FECHAFINAL 7, ESTADO 8,
                // TIPOVALOR 9, OBSERVACIONES 10, FECHACREACION 11.
                this.columnaCODINCREMENTO = new DataColumn("CODINCREMENTO", typeof(decimal));
                this.Columns.Add(this.columnaCODINCREMENTO);
                this.columnaCODINCREMENTOAPLICADO = new DataColumn("CODINCREMENTOAPLICADO", typeof(decimal));
                this.Columns.Add(this.columnaCODINCREMENTOAPLICADO);
                this.columnaCODINCREMENTOTIPO = new DataColumn("CODINCREMENTOTIPO", typeof(decimal));
                this.Columns.Add(this.columnaCODINCREMENTOTIPO);
                this.columnaINCREMENTO = new DataColumn("INCREMENTO", typeof(string));
                this.Columns.Add(this.columnaINCREMENTO);
                this.columnaVALOR = new DataColumn("VALOR", typeof(decimal));
                this.Columns.Add(this.columnaVALOR);
                this.columnaVALORBASE = new DataColumn("VALORBASE", typeof(decimal));
                this.Columns.Add(this.columnaVALORBASE);
                this.columnaFECHAINICIAL = new DataColumn("FECHAINICIAL", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAINICIAL);
                this.columnaFECHAFINAL = new DataColumn("FECHAFINAL", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAFINAL);
                this.columnaESTADO = new DataColumn("ESTADO", typeof(string));
                this.Columns.Add(this.columnaESTADO);
                this.columnaTIPOVALOR = new DataColumn("TIPOVALOR", typeof(string));
                this.Columns.Add(this.columnaTIPOVALOR);
                this.columnaOBSERVACIONES = new DataColumn("OBSERVACIONES", typeof(string));
                this.Columns.Add(this.columnaOBSERVACIONES);
                this.columnaFECHACREACION = new DataColumn("FECHACREACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHACREACION);
                // Columns.Add(name, type) creates and appends the column in one step, placing
                // FECHAMODIFICACION at index 12, where it is read as row["FECHAMODIFICACION"] or
                // row[12].
                this.Columns.Add("FECHAMODIFICACION", typeof(DateTime));
            }

            /// <summary>
            /// Rebuilds the table from serialization data through the DataTable base constructor.
            /// </summary>
            protected INCREMENTOAPLICADO_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODINCREMENTOColumn
            {
                get { return this.columnaCODINCREMENTO; }
            }

            public DataColumn CODINCREMENTOAPLICADOColumn
            {
                get { return this.columnaCODINCREMENTOAPLICADO; }
            }

            public DataColumn CODINCREMENTOTIPOColumn
            {
                get { return this.columnaCODINCREMENTOTIPO; }
            }

            public DataColumn INCREMENTOColumn
            {
                get { return this.columnaINCREMENTO; }
            }

            public DataColumn VALORColumn
            {
                get { return this.columnaVALOR; }
            }

            public DataColumn VALORBASEColumn
            {
                get { return this.columnaVALORBASE; }
            }

            public DataColumn FECHAINICIALColumn
            {
                get { return this.columnaFECHAINICIAL; }
            }

            public DataColumn FECHAFINALColumn
            {
                get { return this.columnaFECHAFINAL; }
            }

            public DataColumn ESTADOColumn
            {
                get { return this.columnaESTADO; }
            }

            public DataColumn TIPOVALORColumn
            {
                get { return this.columnaTIPOVALOR; }
            }

            public DataColumn OBSERVACIONESColumn
            {
                get { return this.columnaOBSERVACIONES; }
            }

            public DataColumn FECHACREACIONColumn
            {
                get { return this.columnaFECHACREACION; }
            }

            /// <summary>
            /// Reads Rows.Count, so deleted rows that have not been accepted are still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder builds every row; an index outside
            /// 0..Count-1 throws.
            /// </summary>
            public INCREMENTOAPLICADO_TCLRow this[int index]
            {
                get { return (INCREMENTOAPLICADO_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached, with DBNull in all thirteen columns, FECHAMODIFICACION
            /// included.
            /// </summary>
            public INCREMENTOAPLICADO_TCLRow NewINCREMENTOAPLICADO_TCLRow()
            {
                return (INCREMENTOAPLICADO_TCLRow)this.NewRow();
            }

            public void AddINCREMENTOAPLICADO_TCLRow(INCREMENTOAPLICADO_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Assigns every column by name, FECHAMODIFICACION included, so parameter order can
            /// differ from column order: CODINCREMENTOAPLICADO is the first argument but goes to
            /// index 1, and CODINCREMENTO goes to index 0. Without a parent row, CODINCREMENTOTIPO
            /// stays DBNull.
            /// </summary>
            public INCREMENTOAPLICADO_TCLRow AddINCREMENTOAPLICADO_TCLRow(decimal CODINCREMENTOAPLICADO, decimal CODINCREMENTO, INCREMENTOTIPO_TCLRow parentINCREMENTOTIPO_TCLRowByFK, string INCREMENTO, decimal VALOR, decimal VALORBASE, string ESTADO, string TIPOVALOR, DateTime FECHAINICIAL, DateTime FECHAFINAL, string OBSERVACIONES, DateTime FECHACREACION, DateTime FECHAMODIFICACION)
            {
                INCREMENTOAPLICADO_TCLRow row = (INCREMENTOAPLICADO_TCLRow)this.NewRow();
                row["CODINCREMENTOAPLICADO"] = CODINCREMENTOAPLICADO;
                row["CODINCREMENTO"] = CODINCREMENTO;
                // Copies CODINCREMENTOTIPO from the INCREMENTOTIPO_TCL row; with no relation
                // declared, a parent from another DataSet or a code absent from INCREMENTOTIPO_TCL
                // is still accepted.
                if (parentINCREMENTOTIPO_TCLRowByFK != null)
                    row["CODINCREMENTOTIPO"] = parentINCREMENTOTIPO_TCLRowByFK["CODINCREMENTOTIPO"];
                row["INCREMENTO"] = INCREMENTO;
                row["VALOR"] = VALOR;
                row["VALORBASE"] = VALORBASE;
                row["ESTADO"] = ESTADO;
                row["TIPOVALOR"] = TIPOVALOR;
                row["FECHAINICIAL"] = FECHAINICIAL;
                row["FECHAFINAL"] = FECHAFINAL;
                row["OBSERVACIONES"] = OBSERVACIONES;
                row["FECHACREACION"] = FECHACREACION;
                // FECHAMODIFICACION is written by name because the table keeps no field or typed
                // property for it.
                row["FECHAMODIFICACION"] = FECHAMODIFICACION;
                // The row is added only once all thirteen values are in place; if Rows.Add throws,
                // the row stays detached.
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Lets Clone and Copy produce this typed table; the copy gets FECHAMODIFICACION from
            /// its own constructor.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new INCREMENTOAPLICADO_TCLDataTable();
            }

            /// <summary>
            /// NewRow runs through this override, so the casts in NewINCREMENTOAPLICADO_TCLRow and
            /// the Add overload succeed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new INCREMENTOAPLICADO_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(INCREMENTOAPLICADO_TCLRow);
            }
        }

        public partial class INCREMENTOAPLICADO_TCLRow : DataRow
        {
            private INCREMENTOAPLICADO_TCLDataTable tabla;

            internal INCREMENTOAPLICADO_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table as its typed class, taken from the builder.
                this.tabla = (INCREMENTOAPLICADO_TCLDataTable)this.Table;
            }

            /// <summary>
            /// Decimal getters unbox the stored value and throw InvalidCastException on DBNull, so
            /// test the matching Is...Null method first.
            /// </summary>
            public decimal CODINCREMENTO
            {
                get { return (decimal)this[this.tabla.CODINCREMENTOColumn]; }
                set { this[this.tabla.CODINCREMENTOColumn] = value; }
            }

            /// <summary>
            /// This value is what AddINCREMENTOAPLICADODET_TCLRow copies from a parent row into the
            /// detail row's CODINCREMENTOAPLICADO.
            /// </summary>
            public decimal CODINCREMENTOAPLICADO
            {
                get { return (decimal)this[this.tabla.CODINCREMENTOAPLICADOColumn]; }
                set { this[this.tabla.CODINCREMENTOAPLICADOColumn] = value; }
            }

            public decimal CODINCREMENTOTIPO
            {
                get { return (decimal)this[this.tabla.CODINCREMENTOTIPOColumn]; }
                set { this[this.tabla.CODINCREMENTOTIPOColumn] = value; }
            }

            public string INCREMENTO
            {
                get { return (string)this[this.tabla.INCREMENTOColumn]; }
                set { this[this.tabla.INCREMENTOColumn] = value; }
            }

            public decimal VALOR
            {
                get { return (decimal)this[this.tabla.VALORColumn]; }
                set { this[this.tabla.VALORColumn] = value; }
            }

            public decimal VALORBASE
            {
                get { return (decimal)this[this.tabla.VALORBASEColumn]; }
                set { this[this.tabla.VALORBASEColumn] = value; }
            }

            /// <summary>
            /// Reading an unset FECHAINICIAL throws; a row made with NewINCREMENTOAPLICADO_TCLRow
            /// has DBNull here until it is set.
            /// </summary>
            public DateTime FECHAINICIAL
            {
                get { return (DateTime)this[this.tabla.FECHAINICIALColumn]; }
                set { this[this.tabla.FECHAINICIALColumn] = value; }
            }

            public DateTime FECHAFINAL
            {
                get { return (DateTime)this[this.tabla.FECHAFINALColumn]; }
                set { this[this.tabla.FECHAFINALColumn] = value; }
            }

            public string ESTADO
            {
                get { return (string)this[this.tabla.ESTADOColumn]; }
                set { this[this.tabla.ESTADOColumn] = value; }
            }

            public string TIPOVALOR
            {
                get { return (string)this[this.tabla.TIPOVALORColumn]; }
                set { this[this.tabla.TIPOVALORColumn] = value; }
            }

            public string OBSERVACIONES
            {
                get { return (string)this[this.tabla.OBSERVACIONESColumn]; }
                set { this[this.tabla.OBSERVACIONESColumn] = value; }
            }

            /// <summary>
            /// FECHACREACION is the last typed accessor; FECHAMODIFICACION has no property and no
            /// Is...Null pair, so callers use IsNull("FECHAMODIFICACION") and the name indexer.
            /// </summary>
            public DateTime FECHACREACION
            {
                get { return (DateTime)this[this.tabla.FECHACREACIONColumn]; }
                set { this[this.tabla.FECHACREACIONColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null and Set...Null pair tests or clears its field without the getter's
            /// cast.
            /// </summary>
            public bool IsCODINCREMENTONull()
            {
                return this.IsNull(this.tabla.CODINCREMENTOColumn);
            }

            public void SetCODINCREMENTONull()
            {
                this[this.tabla.CODINCREMENTOColumn] = DBNull.Value;
            }

            public bool IsCODINCREMENTOAPLICADONull()
            {
                return this.IsNull(this.tabla.CODINCREMENTOAPLICADOColumn);
            }

            public void SetCODINCREMENTOAPLICADONull()
            {
                this[this.tabla.CODINCREMENTOAPLICADOColumn] = DBNull.Value;
            }

            /// <summary>
            /// True when the Add overload ran without a parent INCREMENTOTIPO_TCL row, since the
            /// code is then left DBNull.
            /// </summary>
            public bool IsCODINCREMENTOTIPONull()
            {
                return this.IsNull(this.tabla.CODINCREMENTOTIPOColumn);
            }

            public void SetCODINCREMENTOTIPONull()
            {
                this[this.tabla.CODINCREMENTOTIPOColumn] = DBNull.Value;
            }

            public bool IsINCREMENTONull()
            {
                return this.IsNull(this.tabla.INCREMENTOColumn);
            }

            public void SetINCREMENTONull()
            {
                this[this.tabla.INCREMENTOColumn] = DBNull.Value;
            }

            public bool IsVALORNull()
            {
                return this.IsNull(this.tabla.VALORColumn);
            }

            public void SetVALORNull()
            {
                this[this.tabla.VALORColumn] = DBNull.Value;
            }

            public bool IsVALORBASENull()
            {
                return this.IsNull(this.tabla.VALORBASEColumn);
            }

            public void SetVALORBASENull()
            {
                this[this.tabla.VALORBASEColumn] = DBNull.Value;
            }

            public bool IsFECHAINICIALNull()
            {
                return this.IsNull(this.tabla.FECHAINICIALColumn);
            }

            public void SetFECHAINICIALNull()
            {
                this[this.tabla.FECHAINICIALColumn] = DBNull.Value;
            }

            public bool IsFECHAFINALNull()
            {
                return this.IsNull(this.tabla.FECHAFINALColumn);
            }

            public void SetFECHAFINALNull()
            {
                this[this.tabla.FECHAFINALColumn] = DBNull.Value;
            }

            public bool IsESTADONull()
            {
                return this.IsNull(this.tabla.ESTADOColumn);
            }

            public void SetESTADONull()
            {
                this[this.tabla.ESTADOColumn] = DBNull.Value;
            }

            public bool IsTIPOVALORNull()
            {
                return this.IsNull(this.tabla.TIPOVALORColumn);
            }

            public void SetTIPOVALORNull()
            {
                this[this.tabla.TIPOVALORColumn] = DBNull.Value;
            }

            public bool IsOBSERVACIONESNull()
            {
                return this.IsNull(this.tabla.OBSERVACIONESColumn);
            }

            public void SetOBSERVACIONESNull()
            {
                this[this.tabla.OBSERVACIONESColumn] = DBNull.Value;
            }

            public bool IsFECHACREACIONNull()
            {
                return this.IsNull(this.tabla.FECHACREACIONColumn);
            }

            public void SetFECHACREACIONNull()
            {
                this[this.tabla.FECHACREACIONColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class INCREMENTOAPLICADODET_TCLDataTable : TypedTableBase<INCREMENTOAPLICADODET_TCLRow>
        {
            /// <summary>
            /// Thirteen columns: nine decimals, the string CODCONCEPTO and three DateTime values.
            /// CODINCREMENTOAPLICADO holds the code of an INCREMENTOAPLICADO_TCL row, matched by
            /// value only.
            /// </summary>
            private DataColumn columnaCODINCREMENTOAPLICADO;
            private DataColumn columnaNUMVINCULACION;
            private DataColumn columnaDETORIGEN;
            private DataColumn columnaCODCONCEPTO;
            private DataColumn columnaSECUENCIANOVPERIODICAANT;
            private DataColumn columnaVALORANT;
            private DataColumn columnaVALORTOTALANT;
            private DataColumn columnaVALORACUMULADOANT;
            private DataColumn columnaSECUENCIANOVPERIODICAACT;
            private DataColumn columnaVALORACT;
            private DataColumn columnaFECHAINIINCREMENTO;
            private DataColumn columnaFECHAFININCREMENTO;
            private DataColumn columnaFECHACREACION;

            public INCREMENTOAPLICADODET_TCLDataTable()
            {
                this.TableName = "INCREMENTOAPLICADODET_TCL";
                // These Add calls must keep this order, because AddINCREMENTOAPLICADODET_TCLRow
                // fills columns by position: index 0 is CODINCREMENTOAPLICADO, index 3
                // CODCONCEPTO, index 9 VALORACT and index 12 FECHACREACION.
                this.columnaCODINCREMENTOAPLICADO = new DataColumn("CODINCREMENTOAPLICADO", typeof(decimal));
                this.Columns.Add(this.columnaCODINCREMENTOAPLICADO);
                this.columnaNUMVINCULACION = new DataColumn("NUMVINCULACION", typeof(decimal));
                this.Columns.Add(this.columnaNUMVINCULACION);
                this.columnaDETORIGEN = new DataColumn("DETORIGEN", typeof(decimal));
                this.Columns.Add(this.columnaDETORIGEN);
                this.columnaCODCONCEPTO = new DataColumn("CODCONCEPTO", typeof(string));
                this.Columns.Add(this.columnaCODCONCEPTO);
                this.columnaSECUENCIANOVPERIODICAANT = new DataColumn("SECUENCIANOVPERIODICAANT", typeof(decimal));
                this.Columns.Add(this.columnaSECUENCIANOVPERIODICAANT);
                this.columnaVALORANT = new DataColumn("VALORANT", typeof(decimal));
                this.Columns.Add(this.columnaVALORANT);
                this.columnaVALORTOTALANT = new DataColumn("VALORTOTALANT", typeof(decimal));
                this.Columns.Add(this.columnaVALORTOTALANT);
                this.columnaVALORACUMULADOANT = new DataColumn("VALORACUMULADOANT", typeof(decimal));
                this.Columns.Add(this.columnaVALORACUMULADOANT);
                this.columnaSECUENCIANOVPERIODICAACT = new DataColumn("SECUENCIANOVPERIODICAACT", typeof(decimal));
                this.Columns.Add(this.columnaSECUENCIANOVPERIODICAACT);
                this.columnaVALORACT = new DataColumn("VALORACT", typeof(decimal));
                this.Columns.Add(this.columnaVALORACT);
                this.columnaFECHAINIINCREMENTO = new DataColumn("FECHAINIINCREMENTO", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAINIINCREMENTO);
                this.columnaFECHAFININCREMENTO = new DataColumn("FECHAFININCREMENTO", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAFININCREMENTO);
                this.columnaFECHACREACION = new DataColumn("FECHACREACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHACREACION);
            }

            /// <summary>
            /// Rebuilds the table from serialization data through the DataTable base constructor.
            /// </summary>
            protected INCREMENTOAPLICADODET_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODINCREMENTOAPLICADOColumn
            {
                get { return this.columnaCODINCREMENTOAPLICADO; }
            }

            public DataColumn NUMVINCULACIONColumn
            {
                get { return this.columnaNUMVINCULACION; }
            }

            public DataColumn DETORIGENColumn
            {
                get { return this.columnaDETORIGEN; }
            }

            public DataColumn CODCONCEPTOColumn
            {
                get { return this.columnaCODCONCEPTO; }
            }

            public DataColumn SECUENCIANOVPERIODICAANTColumn
            {
                get { return this.columnaSECUENCIANOVPERIODICAANT; }
            }

            public DataColumn VALORANTColumn
            {
                get { return this.columnaVALORANT; }
            }

            public DataColumn VALORTOTALANTColumn
            {
                get { return this.columnaVALORTOTALANT; }
            }

            public DataColumn VALORACUMULADOANTColumn
            {
                get { return this.columnaVALORACUMULADOANT; }
            }

            public DataColumn SECUENCIANOVPERIODICAACTColumn
            {
                get { return this.columnaSECUENCIANOVPERIODICAACT; }
            }

            public DataColumn VALORACTColumn
            {
                get { return this.columnaVALORACT; }
            }

            public DataColumn FECHAINIINCREMENTOColumn
            {
                get { return this.columnaFECHAINIINCREMENTO; }
            }

            public DataColumn FECHAFININCREMENTOColumn
            {
                get { return this.columnaFECHAFININCREMENTO; }
            }

            public DataColumn FECHACREACIONColumn
            {
                get { return this.columnaFECHACREACION; }
            }

            /// <summary>
            /// Reads Rows.Count, so deleted rows that have not been accepted are still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder builds every row; an index outside
            /// 0..Count-1 throws.
            /// </summary>
            public INCREMENTOAPLICADODET_TCLRow this[int index]
            {
                get { return (INCREMENTOAPLICADODET_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached, with DBNull in all thirteen columns.
            /// </summary>
            public INCREMENTOAPLICADODET_TCLRow NewINCREMENTOAPLICADODET_TCLRow()
            {
                return (INCREMENTOAPLICADODET_TCLRow)this.NewRow();
            }

            public void AddINCREMENTOAPLICADODET_TCLRow(INCREMENTOAPLICADODET_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Unlike the other Add overloads, this one copies the parent key by name and then sets
            /// the whole row at once through ItemArray.
            /// </summary>
            public INCREMENTOAPLICADODET_TCLRow AddINCREMENTOAPLICADODET_TCLRow(INCREMENTOAPLICADO_TCLRow parentINCREMENTOAPLICADO_TCLRowByFK, decimal NUMVINCULACION, decimal DETORIGEN, string CODCONCEPTO, decimal SECUENCIANOVPERIODICAANT, decimal VALORANT, decimal VALORTOTALANT, decimal VALORACUMULADOANT, decimal SECUENCIANOVPERIODICAACT, decimal VALORACT, DateTime FECHAINIINCREMENTO, DateTime FECHAFININCREMENTO, DateTime FECHACREACION)
            {
                INCREMENTOAPLICADODET_TCLRow row = (INCREMENTOAPLICADODET_TCLRow)this.NewRow();
                // The parent's CODINCREMENTOAPLICADO is written first so that the next statement
                // can read it back as element 0. Without a parent, that read returns DBNull and
                // the column stays null.
                if (parentINCREMENTOAPLICADO_TCLRowByFK != null)
                    row["CODINCREMENTOAPLICADO"] = parentINCREMENTOAPLICADO_TCLRowByFK["CODINCREMENTOAPLICADO"];
                // ItemArray assigns element i to column i, so the 13 values must match the
                // constructor's column order; reordering columns there would shift values into the
                // wrong columns or fail type conversion. Example: with parent code 7 and VALORANT
                // 100, index 0 receives 7 and index 5 receives 100.
                row.ItemArray = new object[] { row["CODINCREMENTOAPLICADO"], NUMVINCULACION, DETORIGEN, CODCONCEPTO, SECUENCIANOVPERIODICAANT, VALORANT, VALORTOTALANT, VALORACUMULADOANT, SECUENCIANOVPERIODICAACT, VALORACT, FECHAINIINCREMENTO, FECHAFININCREMENTO, FECHACREACION };
                // If Rows.Add throws, the exception propagates and the filled row stays detached.
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Lets Clone and Copy produce this typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new INCREMENTOAPLICADODET_TCLDataTable();
            }

            /// <summary>
            /// NewRow runs through this override, so the casts in NewINCREMENTOAPLICADODET_TCLRow
            /// and the Add overload succeed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new INCREMENTOAPLICADODET_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(INCREMENTOAPLICADODET_TCLRow);
            }
        }

        public partial class INCREMENTOAPLICADODET_TCLRow : DataRow
        {
            private INCREMENTOAPLICADODET_TCLDataTable tabla;

            internal INCREMENTOAPLICADODET_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table as its typed class, taken from the builder.
                this.tabla = (INCREMENTOAPLICADODET_TCLDataTable)this.Table;
            }

            /// <summary>
            /// Throws InvalidCastException when the row was added without a parent and the key was
            /// never set, because the field then holds DBNull.
            /// </summary>
            public decimal CODINCREMENTOAPLICADO
            {
                get { return (decimal)this[this.tabla.CODINCREMENTOAPLICADOColumn]; }
                set { this[this.tabla.CODINCREMENTOAPLICADOColumn] = value; }
            }

            public decimal NUMVINCULACION
            {
                get { return (decimal)this[this.tabla.NUMVINCULACIONColumn]; }
                set { this[this.tabla.NUMVINCULACIONColumn] = value; }
            }

            public decimal DETORIGEN
            {
                get { return (decimal)this[this.tabla.DETORIGENColumn]; }
                set { this[this.tabla.DETORIGENColumn] = value; }
            }

            /// <summary>
            /// CODCONCEPTO is the only string column of this table; like the decimals, it throws on
            /// DBNull instead of returning null.
            /// </summary>
            public string CODCONCEPTO
            {
                get { return (string)this[this.tabla.CODCONCEPTOColumn]; }
                set { this[this.tabla.CODCONCEPTOColumn] = value; }
            }

            public decimal SECUENCIANOVPERIODICAANT
            {
                get { return (decimal)this[this.tabla.SECUENCIANOVPERIODICAANTColumn]; }
                set { this[this.tabla.SECUENCIANOVPERIODICAANTColumn] = value; }
            }

            public decimal VALORANT
            {
                get { return (decimal)this[this.tabla.VALORANTColumn]; }
                set { this[this.tabla.VALORANTColumn] = value; }
            }

            public decimal VALORTOTALANT
            {
                get { return (decimal)this[this.tabla.VALORTOTALANTColumn]; }
                set { this[this.tabla.VALORTOTALANTColumn] = value; }
            }

            public decimal VALORACUMULADOANT
            {
                get { return (decimal)this[this.tabla.VALORACUMULADOANTColumn]; }
                set { this[this.tabla.VALORACUMULADOANTColumn] = value; }
            }

            public decimal SECUENCIANOVPERIODICAACT
            {
                get { return (decimal)this[this.tabla.SECUENCIANOVPERIODICAACTColumn]; }
                set { this[this.tabla.SECUENCIANOVPERIODICAACTColumn] = value; }
            }

            public decimal VALORACT
            {
                get { return (decimal)this[this.tabla.VALORACTColumn]; }
                set { this[this.tabla.VALORACTColumn] = value; }
            }

            /// <summary>
            /// DateTime getters throw on DBNull, so test IsFECHAINIINCREMENTONull before reading a
            /// row that may lack the date.
            /// </summary>
            public DateTime FECHAINIINCREMENTO
            {
                get { return (DateTime)this[this.tabla.FECHAINIINCREMENTOColumn]; }
                set { this[this.tabla.FECHAINIINCREMENTOColumn] = value; }
            }

            public DateTime FECHAFININCREMENTO
            {
                get { return (DateTime)this[this.tabla.FECHAFININCREMENTOColumn]; }
                set { this[this.tabla.FECHAFININCREMENTOColumn] = value; }
            }

            public DateTime FECHACREACION
            {
                get { return (DateTime)this[this.tabla.FECHACREACIONColumn]; }
                set { this[this.tabla.FECHACREACIONColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null and Set...Null pair tests or clears its field without the getter's
            /// cast.
            /// </summary>
            public bool IsCODINCREMENTOAPLICADONull()
            {
                return this.IsNull(this.tabla.CODINCREMENTOAPLICADOColumn);
            }

            public void SetCODINCREMENTOAPLICADONull()
            {
                this[this.tabla.CODINCREMENTOAPLICADOColumn] = DBNull.Value;
            }

            public bool IsNUMVINCULACIONNull()
            {
                return this.IsNull(this.tabla.NUMVINCULACIONColumn);
            }

            public void SetNUMVINCULACIONNull()
            {
                this[this.tabla.NUMVINCULACIONColumn] = DBNull.Value;
            }

            public bool IsDETORIGENNull()
            {
                return this.IsNull(this.tabla.DETORIGENColumn);
            }

            public void SetDETORIGENNull()
            {
                this[this.tabla.DETORIGENColumn] = DBNull.Value;
            }

            public bool IsCODCONCEPTONull()
            {
                return this.IsNull(this.tabla.CODCONCEPTOColumn);
            }

            public void SetCODCONCEPTONull()
            {
                this[this.tabla.CODCONCEPTOColumn] = DBNull.Value;
            }

            public bool IsSECUENCIANOVPERIODICAANTNull()
            {
                return this.IsNull(this.tabla.SECUENCIANOVPERIODICAANTColumn);
            }

            public void SetSECUENCIANOVPERIODICAANTNull()
            {
                this[this.tabla.SECUENCIANOVPERIODICAANTColumn] = DBNull.Value;
            }

            public bool IsVALORANTNull()
            {
                return this.IsNull(this.tabla.VALORANTColumn);
            }

            public void SetVALORANTNull()
            {
                this[this.tabla.VALORANTColumn] = DBNull.Value;
            }

            public bool IsVALORTOTALANTNull()
            {
                return this.IsNull(this.tabla.VALORTOTALANTColumn);
            }

            public void SetVALORTOTALANTNull()
            {
                this[this.tabla.VALORTOTALANTColumn] = DBNull.Value;
            }

            public bool IsVALORACUMULADOANTNull()
            {
                return this.IsNull(this.tabla.VALORACUMULADOANTColumn);
            }

            public void SetVALORACUMULADOANTNull()
            {
                this[this.tabla.VALORACUMULADOANTColumn] = DBNull.Value;
            }

            public bool IsSECUENCIANOVPERIODICAACTNull()
            {
                return this.IsNull(this.tabla.SECUENCIANOVPERIODICAACTColumn);
            }

            public void SetSECUENCIANOVPERIODICAACTNull()
            {
                this[this.tabla.SECUENCIANOVPERIODICAACTColumn] = DBNull.Value;
            }

            public bool IsVALORACTNull()
            {
                return this.IsNull(this.tabla.VALORACTColumn);
            }

            public void SetVALORACTNull()
            {
                this[this.tabla.VALORACTColumn] = DBNull.Value;
            }

            public bool IsFECHAINIINCREMENTONull()
            {
                return this.IsNull(this.tabla.FECHAINIINCREMENTOColumn);
            }

            public void SetFECHAINIINCREMENTONull()
            {
                this[this.tabla.FECHAINIINCREMENTOColumn] = DBNull.Value;
            }

            public bool IsFECHAFININCREMENTONull()
            {
                return this.IsNull(this.tabla.FECHAFININCREMENTOColumn);
            }

            public void SetFECHAFININCREMENTONull()
            {
                this[this.tabla.FECHAFININCREMENTOColumn] = DBNull.Value;
            }

            public bool IsFECHACREACIONNull()
            {
                return this.IsNull(this.tabla.FECHACREACIONColumn);
            }

            public void SetFECHACREACIONNull()
            {
                this[this.tabla.FECHACREACIONColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class IncrementoXTipoDataTable : TypedTableBase<IncrementoXTipoRow>
        {
            /// <summary>
            /// Four columns: decimal Valor and the strings TipoValor, Estado and ValorTipo. There
            /// is no Add overload with values, so rows are built with NewIncrementoXTipoRow, filled
            /// through properties and added with AddIncrementoXTipoRow.
            /// </summary>
            private DataColumn columnaValor;
            private DataColumn columnaTipoValor;
            private DataColumn columnaEstado;
            private DataColumn columnaValorTipo;

            public IncrementoXTipoDataTable()
            {
                this.TableName = "IncrementoXTipo";
                // Column order: Valor 0, TipoValor 1, Estado 2, ValorTipo 3. All columns allow
                // DBNull.
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaTipoValor = new DataColumn("TipoValor", typeof(string));
                this.Columns.Add(this.columnaTipoValor);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaValorTipo = new DataColumn("ValorTipo", typeof(string));
                this.Columns.Add(this.columnaValorTipo);
            }

            /// <summary>
            /// Rebuilds the table from serialization data through the DataTable base constructor.
            /// </summary>
            protected IncrementoXTipoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn TipoValorColumn
            {
                get { return this.columnaTipoValor; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn ValorTipoColumn
            {
                get { return this.columnaValorTipo; }
            }

            /// <summary>
            /// Reads Rows.Count, so deleted rows that have not been accepted are still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder builds every row; an index outside
            /// 0..Count-1 throws.
            /// </summary>
            public IncrementoXTipoRow this[int index]
            {
                get { return (IncrementoXTipoRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached with all four columns DBNull; any field left unset stays
            /// null after it is added.
            /// </summary>
            public IncrementoXTipoRow NewIncrementoXTipoRow()
            {
                return (IncrementoXTipoRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row already belongs to a table; no constraint here rejects
            /// duplicates.
            /// </summary>
            public void AddIncrementoXTipoRow(IncrementoXTipoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets Clone and Copy produce this typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new IncrementoXTipoDataTable();
            }

            /// <summary>
            /// NewRow runs through this override, so NewIncrementoXTipoRow gets a typed row.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new IncrementoXTipoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(IncrementoXTipoRow);
            }
        }

        public partial class IncrementoXTipoRow : DataRow
        {
            private IncrementoXTipoDataTable tabla;

            internal IncrementoXTipoRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table as its typed class, taken from the builder.
                this.tabla = (IncrementoXTipoDataTable)this.Table;
            }

            /// <summary>
            /// Unboxes the stored decimal; on DBNull the cast throws, so test IsValorNull first.
            /// </summary>
            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            /// <summary>
            /// String getters throw InvalidCastException on DBNull rather than returning null.
            /// </summary>
            public string TipoValor
            {
                get { return (string)this[this.tabla.TipoValorColumn]; }
                set { this[this.tabla.TipoValorColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string ValorTipo
            {
                get { return (string)this[this.tabla.ValorTipoColumn]; }
                set { this[this.tabla.ValorTipoColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null and Set...Null pair tests or clears its field without the getter's
            /// cast.
            /// </summary>
            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsTipoValorNull()
            {
                return this.IsNull(this.tabla.TipoValorColumn);
            }

            public void SetTipoValorNull()
            {
                this[this.tabla.TipoValorColumn] = DBNull.Value;
            }

            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            public bool IsValorTipoNull()
            {
                return this.IsNull(this.tabla.ValorTipoColumn);
            }

            public void SetValorTipoNull()
            {
                this[this.tabla.ValorTipoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class INCREMENTO_TCLDataTable : TypedTableBase<INCREMENTO_TCLRow>
        {
            /// <summary>
            /// Thirteen columns, each with a field, a column property and a typed accessor; the
            /// decimal CODESQUEMA exists only in this table.
            /// </summary>
            private DataColumn columnaCODINCREMENTO;
            private DataColumn columnaCODINCREMENTOTIPO;
            private DataColumn columnaESTADO;
            private DataColumn columnaINCREMENTO;
            private DataColumn columnaVALOR;
            private DataColumn columnaVALORBASE;
            private DataColumn columnaTIPOVALOR;
            private DataColumn columnaFECHAINICIAL;
            private DataColumn columnaFECHAFINAL;
            private DataColumn columnaOBSERVACIONES;
            private DataColumn columnaCODESQUEMA;
            private DataColumn columnaFECHACREACION;
            private DataColumn columnaFECHAMODIFICACION;

            public INCREMENTO_TCLDataTable()
            {
                this.TableName = "INCREMENTO_TCL";
                // Column order: CODINCREMENTO 0, CODINCREMENTOTIPO 1, ESTADO 2, INCREMENTO 3,
                // VALOR 4, VALORBASE 5, TIPOVALOR 6, FECHAINICIAL 7, FECHAFINAL 8, OBSERVACIONES
                // 9, CODESQUEMA 10, FECHACREACION 11, FECHAMODIFICACION 12.
                this.columnaCODINCREMENTO = new DataColumn("CODINCREMENTO", typeof(decimal));
                this.Columns.Add(this.columnaCODINCREMENTO);
                this.columnaCODINCREMENTOTIPO = new DataColumn("CODINCREMENTOTIPO", typeof(decimal));
                this.Columns.Add(this.columnaCODINCREMENTOTIPO);
                this.columnaESTADO = new DataColumn("ESTADO", typeof(string));
                this.Columns.Add(this.columnaESTADO);
                this.columnaINCREMENTO = new DataColumn("INCREMENTO", typeof(string));
                this.Columns.Add(this.columnaINCREMENTO);
                this.columnaVALOR = new DataColumn("VALOR", typeof(decimal));
                this.Columns.Add(this.columnaVALOR);
                this.columnaVALORBASE = new DataColumn("VALORBASE", typeof(decimal));
                this.Columns.Add(this.columnaVALORBASE);
                this.columnaTIPOVALOR = new DataColumn("TIPOVALOR", typeof(string));
                this.Columns.Add(this.columnaTIPOVALOR);
                this.columnaFECHAINICIAL = new DataColumn("FECHAINICIAL", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAINICIAL);
                this.columnaFECHAFINAL = new DataColumn("FECHAFINAL", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAFINAL);
                this.columnaOBSERVACIONES = new DataColumn("OBSERVACIONES", typeof(string));
                this.Columns.Add(this.columnaOBSERVACIONES);
                this.columnaCODESQUEMA = new DataColumn("CODESQUEMA", typeof(decimal));
                this.Columns.Add(this.columnaCODESQUEMA);
                this.columnaFECHACREACION = new DataColumn("FECHACREACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHACREACION);
                this.columnaFECHAMODIFICACION = new DataColumn("FECHAMODIFICACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAMODIFICACION);
            }

            /// <summary>
            /// Rebuilds the table from serialization data through the DataTable base constructor.
            /// </summary>
            protected INCREMENTO_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODINCREMENTOColumn
            {
                get { return this.columnaCODINCREMENTO; }
            }

            public DataColumn CODINCREMENTOTIPOColumn
            {
                get { return this.columnaCODINCREMENTOTIPO; }
            }

            public DataColumn ESTADOColumn
            {
                get { return this.columnaESTADO; }
            }

            public DataColumn INCREMENTOColumn
            {
                get { return this.columnaINCREMENTO; }
            }

            public DataColumn VALORColumn
            {
                get { return this.columnaVALOR; }
            }

            public DataColumn VALORBASEColumn
            {
                get { return this.columnaVALORBASE; }
            }

            public DataColumn TIPOVALORColumn
            {
                get { return this.columnaTIPOVALOR; }
            }

            public DataColumn FECHAINICIALColumn
            {
                get { return this.columnaFECHAINICIAL; }
            }

            public DataColumn FECHAFINALColumn
            {
                get { return this.columnaFECHAFINAL; }
            }

            public DataColumn OBSERVACIONESColumn
            {
                get { return this.columnaOBSERVACIONES; }
            }

            public DataColumn CODESQUEMAColumn
            {
                get { return this.columnaCODESQUEMA; }
            }

            public DataColumn FECHACREACIONColumn
            {
                get { return this.columnaFECHACREACION; }
            }

            public DataColumn FECHAMODIFICACIONColumn
            {
                get { return this.columnaFECHAMODIFICACION; }
            }

            /// <summary>
            /// Reads Rows.Count, so deleted rows that have not been accepted are still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder builds every row; an index outside
            /// 0..Count-1 throws.
            /// </summary>
            public INCREMENTO_TCLRow this[int index]
            {
                get { return (INCREMENTO_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached with all thirteen columns DBNull.
            /// </summary>
            public INCREMENTO_TCLRow NewINCREMENTO_TCLRow()
            {
                return (INCREMENTO_TCLRow)this.NewRow();
            }

            /// <summary>
            /// Only this row-taking Add exists, so callers set fields through the properties before
            /// or after adding; every column left unset stays DBNull.
            /// </summary>
            public void AddINCREMENTO_TCLRow(INCREMENTO_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets Clone and Copy produce this typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new INCREMENTO_TCLDataTable();
            }

            /// <summary>
            /// NewRow runs through this override, so NewINCREMENTO_TCLRow gets a typed row.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new INCREMENTO_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(INCREMENTO_TCLRow);
            }
        }

        public partial class INCREMENTO_TCLRow : DataRow
        {
            private INCREMENTO_TCLDataTable tabla;

            internal INCREMENTO_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table as its typed class, taken from the builder.
                this.tabla = (INCREMENTO_TCLDataTable)this.Table;
            }

            /// <summary>
            /// Decimal getters unbox the stored value and throw InvalidCastException on DBNull, so
            /// test the matching Is...Null method first.
            /// </summary>
            public decimal CODINCREMENTO
            {
                get { return (decimal)this[this.tabla.CODINCREMENTOColumn]; }
                set { this[this.tabla.CODINCREMENTOColumn] = value; }
            }

            public decimal CODINCREMENTOTIPO
            {
                get { return (decimal)this[this.tabla.CODINCREMENTOTIPOColumn]; }
                set { this[this.tabla.CODINCREMENTOTIPOColumn] = value; }
            }

            public string ESTADO
            {
                get { return (string)this[this.tabla.ESTADOColumn]; }
                set { this[this.tabla.ESTADOColumn] = value; }
            }

            public string INCREMENTO
            {
                get { return (string)this[this.tabla.INCREMENTOColumn]; }
                set { this[this.tabla.INCREMENTOColumn] = value; }
            }

            public decimal VALOR
            {
                get { return (decimal)this[this.tabla.VALORColumn]; }
                set { this[this.tabla.VALORColumn] = value; }
            }

            public decimal VALORBASE
            {
                get { return (decimal)this[this.tabla.VALORBASEColumn]; }
                set { this[this.tabla.VALORBASEColumn] = value; }
            }

            /// <summary>
            /// String getters also throw on DBNull rather than returning null; test IsTIPOVALORNull
            /// before reading.
            /// </summary>
            public string TIPOVALOR
            {
                get { return (string)this[this.tabla.TIPOVALORColumn]; }
                set { this[this.tabla.TIPOVALORColumn] = value; }
            }

            /// <summary>
            /// Reading an unset date throws, so test IsFECHAINICIALNull before reading it.
            /// </summary>
            public DateTime FECHAINICIAL
            {
                get { return (DateTime)this[this.tabla.FECHAINICIALColumn]; }
                set { this[this.tabla.FECHAINICIALColumn] = value; }
            }

            public DateTime FECHAFINAL
            {
                get { return (DateTime)this[this.tabla.FECHAFINALColumn]; }
                set { this[this.tabla.FECHAFINALColumn] = value; }
            }

            public string OBSERVACIONES
            {
                get { return (string)this[this.tabla.OBSERVACIONESColumn]; }
                set { this[this.tabla.OBSERVACIONESColumn] = value; }
            }

            /// <summary>
            /// Like the other decimals, it throws when unset; rows created and added without a
            /// value here keep DBNull.
            /// </summary>
            public decimal CODESQUEMA
            {
                get { return (decimal)this[this.tabla.CODESQUEMAColumn]; }
                set { this[this.tabla.CODESQUEMAColumn] = value; }
            }

            public DateTime FECHACREACION
            {
                get { return (DateTime)this[this.tabla.FECHACREACIONColumn]; }
                set { this[this.tabla.FECHACREACIONColumn] = value; }
            }

            public DateTime FECHAMODIFICACION
            {
                get { return (DateTime)this[this.tabla.FECHAMODIFICACIONColumn]; }
                set { this[this.tabla.FECHAMODIFICACIONColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null and Set...Null pair tests or clears its field without the getter's
            /// cast.
            /// </summary>
            public bool IsCODINCREMENTONull()
            {
                return this.IsNull(this.tabla.CODINCREMENTOColumn);
            }

            public void SetCODINCREMENTONull()
            {
                this[this.tabla.CODINCREMENTOColumn] = DBNull.Value;
            }

            public bool IsCODINCREMENTOTIPONull()
            {
                return this.IsNull(this.tabla.CODINCREMENTOTIPOColumn);
            }

            public void SetCODINCREMENTOTIPONull()
            {
                this[this.tabla.CODINCREMENTOTIPOColumn] = DBNull.Value;
            }

            public bool IsESTADONull()
            {
                return this.IsNull(this.tabla.ESTADOColumn);
            }

            public void SetESTADONull()
            {
                this[this.tabla.ESTADOColumn] = DBNull.Value;
            }

            public bool IsINCREMENTONull()
            {
                return this.IsNull(this.tabla.INCREMENTOColumn);
            }

            public void SetINCREMENTONull()
            {
                this[this.tabla.INCREMENTOColumn] = DBNull.Value;
            }

            public bool IsVALORNull()
            {
                return this.IsNull(this.tabla.VALORColumn);
            }

            public void SetVALORNull()
            {
                this[this.tabla.VALORColumn] = DBNull.Value;
            }

            public bool IsVALORBASENull()
            {
                return this.IsNull(this.tabla.VALORBASEColumn);
            }

            public void SetVALORBASENull()
            {
                this[this.tabla.VALORBASEColumn] = DBNull.Value;
            }

            public bool IsTIPOVALORNull()
            {
                return this.IsNull(this.tabla.TIPOVALORColumn);
            }

            public void SetTIPOVALORNull()
            {
                this[this.tabla.TIPOVALORColumn] = DBNull.Value;
            }

            public bool IsFECHAINICIALNull()
            {
                return this.IsNull(this.tabla.FECHAINICIALColumn);
            }

            public void SetFECHAINICIALNull()
            {
                this[this.tabla.FECHAINICIALColumn] = DBNull.Value;
            }

            public bool IsFECHAFINALNull()
            {
                return this.IsNull(this.tabla.FECHAFINALColumn);
            }

            public void SetFECHAFINALNull()
            {
                this[this.tabla.FECHAFINALColumn] = DBNull.Value;
            }

            public bool IsOBSERVACIONESNull()
            {
                return this.IsNull(this.tabla.OBSERVACIONESColumn);
            }

            public void SetOBSERVACIONESNull()
            {
                this[this.tabla.OBSERVACIONESColumn] = DBNull.Value;
            }

            public bool IsCODESQUEMANull()
            {
                return this.IsNull(this.tabla.CODESQUEMAColumn);
            }

            public void SetCODESQUEMANull()
            {
                this[this.tabla.CODESQUEMAColumn] = DBNull.Value;
            }

            public bool IsFECHACREACIONNull()
            {
                return this.IsNull(this.tabla.FECHACREACIONColumn);
            }

            public void SetFECHACREACIONNull()
            {
                this[this.tabla.FECHACREACIONColumn] = DBNull.Value;
            }

            public bool IsFECHAMODIFICACIONNull()
            {
                return this.IsNull(this.tabla.FECHAMODIFICACIONColumn);
            }

            /// <summary>
            /// Stores DBNull, which the column accepts because AllowDBNull stays true; the
            /// FECHAMODIFICACION getter then throws until a date is set again.
            /// </summary>
            public void SetFECHAMODIFICACIONNull()
            {
                this[this.tabla.FECHAMODIFICACIONColumn] = DBNull.Value;
            }
        }
    }
}
