/*
 * Declares a DataSet of eighteen typed tables. Nine of them, from GrupoRiesgo_TPP to
 * FondoxEmpleado_TPP, define fixed, typed columns. The other nine, from FIATOTALICBF_TCL to
 * SecuenciaFormulario, define no columns at all. The DataSet constructor creates each table and
 * registers it in Tables, each table constructor fixes its name and column order, and each typed
 * row reads and writes cells through column objects cached on its owning table. Cells begin as
 * DBNull, so callers test the IsXNull methods before reading a typed property. The nested
 * RowChangeEvent classes only pair a typed row with a DataRowAction.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado FiaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FiaDs : DataSet
    {
        /// <summary>
        /// Each field holds the exact instance the constructor registers in Tables. The typed
        /// property and a lookup by table name therefore reach the same table and the same rows.
        /// </summary>
        private GrupoRiesgo_TPPDataTable tablaGrupoRiesgo_TPP;
        private FiaAfiliacionModo_TCLDataTable tablaFiaAfiliacionModo_TCL;
        private Coleccion_thDataTable tablaColeccion_th;
        private VariableEsquema_TCLDataTable tablaVariableEsquema_TCL;
        private FondoEmpresaDataTable tablaFondoEmpresa;
        private ModoTipoDataTable tablaModoTipo;
        private EmpleadoDataTable tablaEmpleado;
        private EsquemaEmpDataTable tablaEsquemaEmp;
        private FondoxEmpleado_TPPDataTable tablaFondoxEmpleado_TPP;
        /// <summary>
        /// These nine tables, FIATOTALICBF_TCL through SecuenciaFormulario, declare no columns in
        /// their constructors. Their typed rows offer no field accessors.
        /// </summary>
        private FIATOTALICBF_TCLDataTable tablaFIATOTALICBF_TCL;
        private FIATOTALMEN_TCLDataTable tablaFIATOTALMEN_TCL;
        private FIATOTAL_TCLDataTable tablaFIATOTAL_TCL;
        private FIA_TCLDataTable tablaFIA_TCL;
        private FiaDet_TCLDataTable tablaFiaDet_TCL;
        private FiaTotalAfp_TCLDataTable tablaFiaTotalAfp_TCL;
        private FiaTotalEps_TCLDataTable tablaFiaTotalEps_TCL;
        private FiaTotalSena_TCLDataTable tablaFiaTotalSena_TCL;
        private SecuenciaFormularioDataTable tablaSecuenciaFormulario;

        public FiaDs()
        {
            // WriteXml uses DataSetName as the root element name when this set is written out as
            // XML.
            this.DataSetName = "FiaDs";
            this.tablaGrupoRiesgo_TPP = new GrupoRiesgo_TPPDataTable();
            // Each table is fully built, with its columns, before it is added. Tables are added in
            // declaration order, so Tables[0] is GrupoRiesgo_TPP and Tables[17] is
            // SecuenciaFormulario. Code that reaches a table by position depends on this order.
            this.Tables.Add(this.tablaGrupoRiesgo_TPP);
            this.tablaFiaAfiliacionModo_TCL = new FiaAfiliacionModo_TCLDataTable();
            this.Tables.Add(this.tablaFiaAfiliacionModo_TCL);
            this.tablaColeccion_th = new Coleccion_thDataTable();
            this.Tables.Add(this.tablaColeccion_th);
            this.tablaVariableEsquema_TCL = new VariableEsquema_TCLDataTable();
            this.Tables.Add(this.tablaVariableEsquema_TCL);
            this.tablaFondoEmpresa = new FondoEmpresaDataTable();
            this.Tables.Add(this.tablaFondoEmpresa);
            this.tablaModoTipo = new ModoTipoDataTable();
            this.Tables.Add(this.tablaModoTipo);
            this.tablaEmpleado = new EmpleadoDataTable();
            this.Tables.Add(this.tablaEmpleado);
            this.tablaEsquemaEmp = new EsquemaEmpDataTable();
            this.Tables.Add(this.tablaEsquemaEmp);
            this.tablaFondoxEmpleado_TPP = new FondoxEmpleado_TPPDataTable();
            this.Tables.Add(this.tablaFondoxEmpleado_TPP);
            // The column-less tables are registered exactly like the others. At construction they
            // have a name and no schema, so reading a cell by column name fails until columns
            // exist.
            this.tablaFIATOTALICBF_TCL = new FIATOTALICBF_TCLDataTable();
            this.Tables.Add(this.tablaFIATOTALICBF_TCL);
            this.tablaFIATOTALMEN_TCL = new FIATOTALMEN_TCLDataTable();
            this.Tables.Add(this.tablaFIATOTALMEN_TCL);
            this.tablaFIATOTAL_TCL = new FIATOTAL_TCLDataTable();
            this.Tables.Add(this.tablaFIATOTAL_TCL);
            this.tablaFIA_TCL = new FIA_TCLDataTable();
            this.Tables.Add(this.tablaFIA_TCL);
            this.tablaFiaDet_TCL = new FiaDet_TCLDataTable();
            this.Tables.Add(this.tablaFiaDet_TCL);
            this.tablaFiaTotalAfp_TCL = new FiaTotalAfp_TCLDataTable();
            this.Tables.Add(this.tablaFiaTotalAfp_TCL);
            this.tablaFiaTotalEps_TCL = new FiaTotalEps_TCLDataTable();
            this.Tables.Add(this.tablaFiaTotalEps_TCL);
            this.tablaFiaTotalSena_TCL = new FiaTotalSena_TCLDataTable();
            this.Tables.Add(this.tablaFiaTotalSena_TCL);
            this.tablaSecuenciaFormulario = new SecuenciaFormularioDataTable();
            this.Tables.Add(this.tablaSecuenciaFormulario);
        }

        /// <summary>
        /// Read-only, with no setter: the typed API cannot swap the table, and it stays the one
        /// held in Tables.
        /// </summary>
        public GrupoRiesgo_TPPDataTable GrupoRiesgo_TPP
        {
            get { return this.tablaGrupoRiesgo_TPP; }
        }

        public FiaAfiliacionModo_TCLDataTable FiaAfiliacionModo_TCL
        {
            get { return this.tablaFiaAfiliacionModo_TCL; }
        }

        public Coleccion_thDataTable Coleccion_th
        {
            get { return this.tablaColeccion_th; }
        }

        public VariableEsquema_TCLDataTable VariableEsquema_TCL
        {
            get { return this.tablaVariableEsquema_TCL; }
        }

        public FondoEmpresaDataTable FondoEmpresa
        {
            get { return this.tablaFondoEmpresa; }
        }

        public ModoTipoDataTable ModoTipo
        {
            get { return this.tablaModoTipo; }
        }

        public EmpleadoDataTable Empleado
        {
            get { return this.tablaEmpleado; }
        }

        public EsquemaEmpDataTable EsquemaEmp
        {
            get { return this.tablaEsquemaEmp; }
        }

        public FondoxEmpleado_TPPDataTable FondoxEmpleado_TPP
        {
            get { return this.tablaFondoxEmpleado_TPP; }
        }

        public FIATOTALICBF_TCLDataTable FIATOTALICBF_TCL
        {
            get { return this.tablaFIATOTALICBF_TCL; }
        }

        public FIATOTALMEN_TCLDataTable FIATOTALMEN_TCL
        {
            get { return this.tablaFIATOTALMEN_TCL; }
        }

        /// <summary>
        /// FIATOTAL_TCL and FIA_TCL follow the same pattern as FiaTotalAfp_TCL, FiaTotalEps_TCL and
        /// FiaTotalSena_TCL. All of them are named tables without typed columns.
        /// </summary>
        public FIATOTAL_TCLDataTable FIATOTAL_TCL
        {
            get { return this.tablaFIATOTAL_TCL; }
        }

        public FIA_TCLDataTable FIA_TCL
        {
            get { return this.tablaFIA_TCL; }
        }

        public FiaDet_TCLDataTable FiaDet_TCL
        {
            get { return this.tablaFiaDet_TCL; }
        }

        public FiaTotalAfp_TCLDataTable FiaTotalAfp_TCL
        {
            get { return this.tablaFiaTotalAfp_TCL; }
        }

        public FiaTotalEps_TCLDataTable FiaTotalEps_TCL
        {
            get { return this.tablaFiaTotalEps_TCL; }
        }

        public FiaTotalSena_TCLDataTable FiaTotalSena_TCL
        {
            get { return this.tablaFiaTotalSena_TCL; }
        }

        public SecuenciaFormularioDataTable SecuenciaFormulario
        {
            get { return this.tablaSecuenciaFormulario; }
        }

        [Serializable]
        public partial class GrupoRiesgo_TPPDataTable : TypedTableBase<GrupoRiesgo_TPPRow>
        {
            /// <summary>
            /// Column objects are kept as fields so the row accessors reach a column directly
            /// instead of searching Columns by name on every read or write.
            /// </summary>
            private DataColumn columnaPorcRiesgo;
            private DataColumn columnaCodGrupoRiesgo;

            public GrupoRiesgo_TPPDataTable()
            {
                // TableName is set before any column is added, so the table already has its name
                // when it is placed in the DataSet.
                this.TableName = "GrupoRiesgo_TPP";
                // Ordinals are 0 PorcRiesgo and 1 CodGrupoRiesgo, both decimal. No primary key,
                // uniqueness or default is declared, so duplicate CodGrupoRiesgo values are
                // accepted and a new row starts with DBNull in both cells.
                this.columnaPorcRiesgo = new DataColumn("PorcRiesgo", typeof(decimal));
                this.Columns.Add(this.columnaPorcRiesgo);
                this.columnaCodGrupoRiesgo = new DataColumn("CodGrupoRiesgo", typeof(decimal));
                this.Columns.Add(this.columnaCodGrupoRiesgo);
            }

            /// <summary>
            /// Runs when the table is rebuilt from serialized data. The base constructor restores
            /// the schema and rows from the serialization info.
            /// </summary>
            protected GrupoRiesgo_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn PorcRiesgoColumn
            {
                get { return this.columnaPorcRiesgo; }
            }

            public DataColumn CodGrupoRiesgoColumn
            {
                get { return this.columnaCodGrupoRiesgo; }
            }

            /// <summary>
            /// Mirrors Rows.Count. Rows marked Deleted stay in Rows until AcceptChanges, so they
            /// still count here.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the stored row to the typed class. An index outside 0 to Count - 1 makes the
            /// Rows collection throw.
            /// </summary>
            public GrupoRiesgo_TPPRow this[int index]
            {
                get { return (GrupoRiesgo_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached GrupoRiesgo_TPPRow with both cells DBNull. It is not counted or
            /// visible through the indexer until AddGrupoRiesgo_TPPRow is called.
            /// </summary>
            public GrupoRiesgo_TPPRow NewGrupoRiesgo_TPPRow()
            {
                return (GrupoRiesgo_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row already belongs to this or another table, so each row can
            /// be added only once.
            /// </summary>
            public void AddGrupoRiesgo_TPPRow(GrupoRiesgo_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this to create the empty target, which is why it returns the
            /// typed class rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new GrupoRiesgo_TPPDataTable();
            }

            /// <summary>
            /// DataTable calls this for every row it creates, including rows produced by Load or by
            /// a data adapter fill. That keeps every row in the table a GrupoRiesgo_TPPRow, so the
            /// casts in the indexer and NewGrupoRiesgo_TPPRow hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new GrupoRiesgo_TPPRow(builder);
            }

            /// <summary>
            /// Reports the typed row class to the base table, which uses it, for example, when it
            /// builds row arrays.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(GrupoRiesgo_TPPRow);
            }
        }

        public partial class GrupoRiesgo_TPPRow : DataRow
        {
            /// <summary>
            /// The owning table, cast once in the constructor. Every property reads its column
            /// object from here.
            /// </summary>
            private GrupoRiesgo_TPPDataTable tabla;

            internal GrupoRiesgo_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (GrupoRiesgo_TPPDataTable)this.Table;
            }

            /// <summary>
            /// The getter unboxes the cell, so a DBNull cell throws InvalidCastException. For
            /// example, a new row with only CodGrupoRiesgo set reports IsPorcRiesgoNull as true,
            /// and reading PorcRiesgo throws rather than returning 0.
            /// </summary>
            public decimal PorcRiesgo
            {
                get { return (decimal)this[this.tabla.PorcRiesgoColumn]; }
                set { this[this.tabla.PorcRiesgoColumn] = value; }
            }

            /// <summary>
            /// Typed decimal like EsquemaEmp.CodGrupoRiesgo further down, so values from the two
            /// tables compare as decimals with no conversion.
            /// </summary>
            public decimal CodGrupoRiesgo
            {
                get { return (decimal)this[this.tabla.CodGrupoRiesgoColumn]; }
                set { this[this.tabla.CodGrupoRiesgoColumn] = value; }
            }

            public bool IsPorcRiesgoNull()
            {
                return this.IsNull(this.tabla.PorcRiesgoColumn);
            }

            public void SetPorcRiesgoNull()
            {
                // Writes DBNull, the same state a freshly created row has in this column.
                this[this.tabla.PorcRiesgoColumn] = DBNull.Value;
            }

            public bool IsCodGrupoRiesgoNull()
            {
                return this.IsNull(this.tabla.CodGrupoRiesgoColumn);
            }

            public void SetCodGrupoRiesgoNull()
            {
                this[this.tabla.CodGrupoRiesgoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class FiaAfiliacionModo_TCLDataTable : TypedTableBase<FiaAfiliacionModo_TCLRow>
        {
            /// <summary>
            /// Both columns of this table are strings.
            /// </summary>
            private DataColumn columnaCodigo;
            private DataColumn columnaValor;

            public FiaAfiliacionModo_TCLDataTable()
            {
                this.TableName = "FiaAfiliacionModo_TCL";
                // Codigo gets ordinal 0 and Valor ordinal 1. Neither column is marked unique or
                // non-null, so repeated or missing Codigo values are accepted.
                this.columnaCodigo = new DataColumn("Codigo", typeof(string));
                this.Columns.Add(this.columnaCodigo);
                this.columnaValor = new DataColumn("Valor", typeof(string));
                this.Columns.Add(this.columnaValor);
            }

            protected FiaAfiliacionModo_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodigoColumn
            {
                get { return this.columnaCodigo; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            /// <summary>
            /// Counts every entry in Rows, including Added and Deleted rows that have not yet been
            /// accepted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FiaAfiliacionModo_TCLRow this[int index]
            {
                get { return (FiaAfiliacionModo_TCLRow)this.Rows[index]; }
            }

            public FiaAfiliacionModo_TCLRow NewFiaAfiliacionModo_TCLRow()
            {
                // The new row is detached. Setting Codigo and Valor before adding it fills both
                // cells, and any cell left unset stays DBNull.
                return (FiaAfiliacionModo_TCLRow)this.NewRow();
            }

            public void AddFiaAfiliacionModo_TCLRow(FiaAfiliacionModo_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FiaAfiliacionModo_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row this table creates is a FiaAfiliacionModo_TCLRow, so casting a member
                // of Rows to that type holds.
                return new FiaAfiliacionModo_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FiaAfiliacionModo_TCLRow);
            }
        }

        public partial class FiaAfiliacionModo_TCLRow : DataRow
        {
            private FiaAfiliacionModo_TCLDataTable tabla;

            internal FiaAfiliacionModo_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // If this row were built by any other table type this cast would throw. Rows only
                // come into being through NewRowFromBuilder, which rules that out.
                this.tabla = (FiaAfiliacionModo_TCLDataTable)this.Table;
            }

            public string Codigo
            {
                // Casting DBNull to string throws InvalidCastException as well, so an unset Codigo
                // is never handed back as null. IsCodigoNull is how to detect that case.
                get { return (string)this[this.tabla.CodigoColumn]; }
                set { this[this.tabla.CodigoColumn] = value; }
            }

            public string Valor
            {
                get { return (string)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public bool IsCodigoNull()
            {
                return this.IsNull(this.tabla.CodigoColumn);
            }

            public void SetCodigoNull()
            {
                this[this.tabla.CodigoColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                // Returns true both for a row that never received a Valor and for one cleared with
                // SetValorNull. The two cases cannot be told apart here.
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class Coleccion_thDataTable : TypedTableBase<Coleccion_thRow>
        {
            /// <summary>
            /// Field order (Coleccion, then CodColeccion) matches the column ordinals assigned in
            /// the constructor.
            /// </summary>
            private DataColumn columnaColeccion;
            private DataColumn columnaCodColeccion;

            public Coleccion_thDataTable()
            {
                this.TableName = "Coleccion_th";
                // Here the string column comes first: ordinal 0 is Coleccion (string) and ordinal
                // 1 is CodColeccion (decimal), which is the reverse of the code-first order of
                // GrupoRiesgo_TPP.
                this.columnaColeccion = new DataColumn("Coleccion", typeof(string));
                this.Columns.Add(this.columnaColeccion);
                this.columnaCodColeccion = new DataColumn("CodColeccion", typeof(decimal));
                this.Columns.Add(this.columnaCodColeccion);
            }

            protected Coleccion_thDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ColeccionColumn
            {
                get { return this.columnaColeccion; }
            }

            public DataColumn CodColeccionColumn
            {
                get { return this.columnaCodColeccion; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder makes every row of this table a
            /// Coleccion_thRow.
            /// </summary>
            public Coleccion_thRow this[int index]
            {
                get { return (Coleccion_thRow)this.Rows[index]; }
            }

            public Coleccion_thRow NewColeccion_thRow()
            {
                return (Coleccion_thRow)this.NewRow();
            }

            public void AddColeccion_thRow(Coleccion_thRow row)
            {
                // A row that is already attached to any table is rejected by Rows.Add, so rows for
                // this table come from NewColeccion_thRow.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // The empty instance returned here becomes the target of Clone and Copy, keeping
                // the Coleccion and CodColeccion accessors on copies.
                return new Coleccion_thDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Coleccion_thRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Coleccion_thRow);
            }
        }

        public partial class Coleccion_thRow : DataRow
        {
            private Coleccion_thDataTable tabla;

            internal Coleccion_thRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Coleccion_thDataTable)this.Table;
            }

            public string Coleccion
            {
                get { return (string)this[this.tabla.ColeccionColumn]; }
                set { this[this.tabla.ColeccionColumn] = value; }
            }

            public decimal CodColeccion
            {
                // The setter takes a decimal, so an int argument converts implicitly: assigning 5
                // stores 5m in the cell.
                get { return (decimal)this[this.tabla.CodColeccionColumn]; }
                set { this[this.tabla.CodColeccionColumn] = value; }
            }

            public bool IsColeccionNull()
            {
                return this.IsNull(this.tabla.ColeccionColumn);
            }

            public void SetColeccionNull()
            {
                this[this.tabla.ColeccionColumn] = DBNull.Value;
            }

            public bool IsCodColeccionNull()
            {
                // True while CodColeccion holds DBNull, which is the case for every new row until
                // a value is assigned.
                return this.IsNull(this.tabla.CodColeccionColumn);
            }

            public void SetCodColeccionNull()
            {
                this[this.tabla.CodColeccionColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class VariableEsquema_TCLDataTable : TypedTableBase<VariableEsquema_TCLRow>
        {
            /// <summary>
            /// CodVariable is a string and Valor a decimal, so each row pairs a text code with a
            /// numeric value.
            /// </summary>
            private DataColumn columnaCodVariable;
            private DataColumn columnaValor;

            public VariableEsquema_TCLDataTable()
            {
                this.TableName = "VariableEsquema_TCL";
                // Ordinal 0 is CodVariable and ordinal 1 is Valor. No key is declared, so two rows
                // may carry the same CodVariable and a search by code can return more than one
                // match.
                this.columnaCodVariable = new DataColumn("CodVariable", typeof(string));
                this.Columns.Add(this.columnaCodVariable);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
            }

            protected VariableEsquema_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodVariableColumn
            {
                get { return this.columnaCodVariable; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            /// <summary>
            /// Includes rows added since the last AcceptChanges, because they already sit in Rows.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VariableEsquema_TCLRow this[int index]
            {
                get { return (VariableEsquema_TCLRow)this.Rows[index]; }
            }

            public VariableEsquema_TCLRow NewVariableEsquema_TCLRow()
            {
                // The returned row is not in the table yet. Add it with AddVariableEsquema_TCLRow,
                // otherwise it is lost when the reference goes out of scope.
                return (VariableEsquema_TCLRow)this.NewRow();
            }

            public void AddVariableEsquema_TCLRow(VariableEsquema_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new VariableEsquema_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Called for each row the table creates, whether through NewVariableEsquema_TCLRow
                // or through a fill.
                return new VariableEsquema_TCLRow(builder);
            }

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
                // Stores the owning table so the CodVariable and Valor accessors can use its
                // cached column objects.
                this.tabla = (VariableEsquema_TCLDataTable)this.Table;
            }

            public string CodVariable
            {
                get { return (string)this[this.tabla.CodVariableColumn]; }
                set { this[this.tabla.CodVariableColumn] = value; }
            }

            public decimal Valor
            {
                // For example, a row with CodVariable set and Valor left unset reports IsValorNull
                // as true, and reading Valor throws instead of giving 0. Code that sums Valor over
                // rows has to skip or default those rows.
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public bool IsCodVariableNull()
            {
                return this.IsNull(this.tabla.CodVariableColumn);
            }

            public void SetCodVariableNull()
            {
                this[this.tabla.CodVariableColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                // Clears Valor back to DBNull. Callers that later read Valor must test IsValorNull
                // again.
                this[this.tabla.ValorColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class FondoEmpresaDataTable : TypedTableBase<FondoEmpresaRow>
        {
            /// <summary>
            /// TipoFondo and CodTercero are decimal and CodAlterno is a string. FondoxEmpleado_TPP
            /// declares CodAlterno and CodTercero with the same names and types.
            /// </summary>
            private DataColumn columnaTipoFondo;
            private DataColumn columnaCodAlterno;
            private DataColumn columnaCodTercero;

            public FondoEmpresaDataTable()
            {
                this.TableName = "FondoEmpresa";
                // Ordinals are TipoFondo 0, CodAlterno 1 and CodTercero 2. No column is unique, so
                // one TipoFondo may appear on several rows.
                this.columnaTipoFondo = new DataColumn("TipoFondo", typeof(decimal));
                this.Columns.Add(this.columnaTipoFondo);
                this.columnaCodAlterno = new DataColumn("CodAlterno", typeof(string));
                this.Columns.Add(this.columnaCodAlterno);
                this.columnaCodTercero = new DataColumn("CodTercero", typeof(decimal));
                this.Columns.Add(this.columnaCodTercero);
            }

            protected FondoEmpresaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn TipoFondoColumn
            {
                get { return this.columnaTipoFondo; }
            }

            public DataColumn CodAlternoColumn
            {
                get { return this.columnaCodAlterno; }
            }

            public DataColumn CodTerceroColumn
            {
                get { return this.columnaCodTercero; }
            }

            /// <summary>
            /// Equal to Rows.Count. A loop from 0 to Count - 1 through the indexer visits every
            /// row, Deleted ones included, and reading cells of a Deleted row throws.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FondoEmpresaRow this[int index]
            {
                get { return (FondoEmpresaRow)this.Rows[index]; }
            }

            public FondoEmpresaRow NewFondoEmpresaRow()
            {
                // Produces a typed row whose three cells are DBNull until each is assigned.
                return (FondoEmpresaRow)this.NewRow();
            }

            public void AddFondoEmpresaRow(FondoEmpresaRow row)
            {
                // After this call the row's RowState is Added and it appears through the indexer
                // at position Count - 1.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps Clone and Copy results typed as FondoEmpresaDataTable, so their rows still
                // expose TipoFondo, CodAlterno and CodTercero.
                return new FondoEmpresaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FondoEmpresaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FondoEmpresaRow);
            }
        }

        public partial class FondoEmpresaRow : DataRow
        {
            private FondoEmpresaDataTable tabla;

            internal FondoEmpresaRow(DataRowBuilder rb) : base(rb)
            {
                // The cast depends on the row having been created by this table type, which
                // NewRowFromBuilder guarantees.
                this.tabla = (FondoEmpresaDataTable)this.Table;
            }

            public decimal TipoFondo
            {
                // TipoFondo is a decimal cell, so an unset TipoFondo throws on read. Check
                // IsTipoFondoNull before comparing funds by type.
                get { return (decimal)this[this.tabla.TipoFondoColumn]; }
                set { this[this.tabla.TipoFondoColumn] = value; }
            }

            public string CodAlterno
            {
                // A CodAlterno holding text is returned exactly as stored. No trimming or case
                // change happens here.
                get { return (string)this[this.tabla.CodAlternoColumn]; }
                set { this[this.tabla.CodAlternoColumn] = value; }
            }

            public decimal CodTercero
            {
                // Same type as FondoxEmpleado_TPP.CodTercero, so a value read from one table can
                // be compared directly with the other.
                get { return (decimal)this[this.tabla.CodTerceroColumn]; }
                set { this[this.tabla.CodTerceroColumn] = value; }
            }

            public bool IsTipoFondoNull()
            {
                return this.IsNull(this.tabla.TipoFondoColumn);
            }

            public void SetTipoFondoNull()
            {
                this[this.tabla.TipoFondoColumn] = DBNull.Value;
            }

            public bool IsCodAlternoNull()
            {
                return this.IsNull(this.tabla.CodAlternoColumn);
            }

            public void SetCodAlternoNull()
            {
                this[this.tabla.CodAlternoColumn] = DBNull.Value;
            }

            public bool IsCodTerceroNull()
            {
                // Lets callers tell a missing CodTercero apart from any numeric value, since the
                // getter itself cannot return null.
                return this.IsNull(this.tabla.CodTerceroColumn);
            }

            public void SetCodTerceroNull()
            {
                this[this.tabla.CodTerceroColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class ModoTipoDataTable : TypedTableBase<ModoTipoRow>
        {
            /// <summary>
            /// Five columns, of which only CodigoSalida is numeric.
            /// </summary>
            private DataColumn columnaCodigoSalida;
            private DataColumn columnaDescripcion;
            private DataColumn columnaModo;
            private DataColumn columnaFormaPresentacion;
            private DataColumn columnaCodigo;

            public ModoTipoDataTable()
            {
                this.TableName = "ModoTipo";
                // Ordinals run CodigoSalida 0, Descripcion 1, Modo 2, FormaPresentacion 3 and
                // Codigo 4. A new row holds DBNull in all five.
                this.columnaCodigoSalida = new DataColumn("CodigoSalida", typeof(decimal));
                this.Columns.Add(this.columnaCodigoSalida);
                this.columnaDescripcion = new DataColumn("Descripcion", typeof(string));
                this.Columns.Add(this.columnaDescripcion);
                this.columnaModo = new DataColumn("Modo", typeof(string));
                this.Columns.Add(this.columnaModo);
                this.columnaFormaPresentacion = new DataColumn("FormaPresentacion", typeof(string));
                this.Columns.Add(this.columnaFormaPresentacion);
                this.columnaCodigo = new DataColumn("Codigo", typeof(string));
                this.Columns.Add(this.columnaCodigo);
            }

            protected ModoTipoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodigoSalidaColumn
            {
                get { return this.columnaCodigoSalida; }
            }

            public DataColumn DescripcionColumn
            {
                get { return this.columnaDescripcion; }
            }

            public DataColumn ModoColumn
            {
                get { return this.columnaModo; }
            }

            public DataColumn FormaPresentacionColumn
            {
                get { return this.columnaFormaPresentacion; }
            }

            public DataColumn CodigoColumn
            {
                get { return this.columnaCodigo; }
            }

            /// <summary>
            /// Counts Rows directly. There is no separate tracking, so Count reflects additions and
            /// removals at once.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ModoTipoRow this[int index]
            {
                // Reading past the end, for example index 3 when Count is 3, makes the Rows
                // collection throw.
                get { return (ModoTipoRow)this.Rows[index]; }
            }

            public ModoTipoRow NewModoTipoRow()
            {
                return (ModoTipoRow)this.NewRow();
            }

            public void AddModoTipoRow(ModoTipoRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Gives Clone and Copy a ModoTipoDataTable, so the five typed column accessors
                // survive copying.
                return new ModoTipoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Each row built for this table is a ModoTipoRow, whether it comes from
                // NewModoTipoRow or from a fill.
                return new ModoTipoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ModoTipoRow);
            }
        }

        public partial class ModoTipoRow : DataRow
        {
            private ModoTipoDataTable tabla;

            internal ModoTipoRow(DataRowBuilder rb) : base(rb)
            {
                // Cached table reference that all five accessors use to find their column.
                this.tabla = (ModoTipoDataTable)this.Table;
            }

            public decimal CodigoSalida
            {
                // Decimal, so reading an unset CodigoSalida throws InvalidCastException. Use
                // IsCodigoSalidaNull when the value may be absent.
                get { return (decimal)this[this.tabla.CodigoSalidaColumn]; }
                set { this[this.tabla.CodigoSalidaColumn] = value; }
            }

            public string Descripcion
            {
                get { return (string)this[this.tabla.DescripcionColumn]; }
                set { this[this.tabla.DescripcionColumn] = value; }
            }

            public string Modo
            {
                // Modo and FormaPresentacion are plain strings. Nothing here restricts them to a
                // set of values.
                get { return (string)this[this.tabla.ModoColumn]; }
                set { this[this.tabla.ModoColumn] = value; }
            }

            public string FormaPresentacion
            {
                get { return (string)this[this.tabla.FormaPresentacionColumn]; }
                set { this[this.tabla.FormaPresentacionColumn] = value; }
            }

            public string Codigo
            {
                // Codigo is a string while CodigoSalida is a decimal. They are separate columns,
                // and no link between them is enforced here.
                get { return (string)this[this.tabla.CodigoColumn]; }
                set { this[this.tabla.CodigoColumn] = value; }
            }

            public bool IsCodigoSalidaNull()
            {
                return this.IsNull(this.tabla.CodigoSalidaColumn);
            }

            public void SetCodigoSalidaNull()
            {
                this[this.tabla.CodigoSalidaColumn] = DBNull.Value;
            }

            public bool IsDescripcionNull()
            {
                return this.IsNull(this.tabla.DescripcionColumn);
            }

            public void SetDescripcionNull()
            {
                this[this.tabla.DescripcionColumn] = DBNull.Value;
            }

            public bool IsModoNull()
            {
                // Returns true until Modo is assigned, or again after SetModoNull.
                return this.IsNull(this.tabla.ModoColumn);
            }

            public void SetModoNull()
            {
                this[this.tabla.ModoColumn] = DBNull.Value;
            }

            public bool IsFormaPresentacionNull()
            {
                return this.IsNull(this.tabla.FormaPresentacionColumn);
            }

            public void SetFormaPresentacionNull()
            {
                this[this.tabla.FormaPresentacionColumn] = DBNull.Value;
            }

            public bool IsCodigoNull()
            {
                // The Codigo test is separate from the CodigoSalida test, so a row may have one of
                // them set and the other null.
                return this.IsNull(this.tabla.CodigoColumn);
            }

            public void SetCodigoNull()
            {
                this[this.tabla.CodigoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class EmpleadoDataTable : TypedTableBase<EmpleadoRow>
        {
            /// <summary>
            /// Ten columns: decimals for NumVinculacion, CodEmpleado, VinculacionDet,
            /// CodTipoCotizante and CodSubtipoCotizante, DateTime for RetiroFecha and FechaIni, and
            /// strings for ResideEnElExterior, ResExtConEps and ExtranjeroNoPension.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaRetiroFecha;
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaVinculacionDet;
            private DataColumn columnaFechaIni;
            private DataColumn columnaResideEnElExterior;
            private DataColumn columnaResExtConEps;
            private DataColumn columnaCodTipoCotizante;
            private DataColumn columnaCodSubtipoCotizante;
            private DataColumn columnaExtranjeroNoPension;

            public EmpleadoDataTable()
            {
                this.TableName = "Empleado";
                // Ordinals run from NumVinculacion 0 through ExtranjeroNoPension 9, in the order
                // these Add calls appear.
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                // RetiroFecha has no default, so a row where it is never set holds DBNull, not
                // DateTime.MinValue.
                this.columnaRetiroFecha = new DataColumn("RetiroFecha", typeof(DateTime));
                this.Columns.Add(this.columnaRetiroFecha);
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaResideEnElExterior = new DataColumn("ResideEnElExterior", typeof(string));
                this.Columns.Add(this.columnaResideEnElExterior);
                this.columnaResExtConEps = new DataColumn("ResExtConEps", typeof(string));
                this.Columns.Add(this.columnaResExtConEps);
                this.columnaCodTipoCotizante = new DataColumn("CodTipoCotizante", typeof(decimal));
                this.Columns.Add(this.columnaCodTipoCotizante);
                this.columnaCodSubtipoCotizante = new DataColumn("CodSubtipoCotizante", typeof(decimal));
                this.Columns.Add(this.columnaCodSubtipoCotizante);
                this.columnaExtranjeroNoPension = new DataColumn("ExtranjeroNoPension", typeof(string));
                this.Columns.Add(this.columnaExtranjeroNoPension);
            }

            protected EmpleadoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn RetiroFechaColumn
            {
                get { return this.columnaRetiroFecha; }
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn ResideEnElExteriorColumn
            {
                get { return this.columnaResideEnElExterior; }
            }

            public DataColumn ResExtConEpsColumn
            {
                get { return this.columnaResExtConEps; }
            }

            public DataColumn CodTipoCotizanteColumn
            {
                get { return this.columnaCodTipoCotizante; }
            }

            public DataColumn CodSubtipoCotizanteColumn
            {
                get { return this.columnaCodSubtipoCotizante; }
            }

            public DataColumn ExtranjeroNoPensionColumn
            {
                get { return this.columnaExtranjeroNoPension; }
            }

            /// <summary>
            /// Includes every row in Rows. A row removed with Remove drops out at once, while one
            /// marked with Delete remains until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public EmpleadoRow this[int index]
            {
                get { return (EmpleadoRow)this.Rows[index]; }
            }

            public EmpleadoRow NewEmpleadoRow()
            {
                // The new EmpleadoRow has all ten cells DBNull. Only the cells that are assigned
                // before or after adding get values.
                return (EmpleadoRow)this.NewRow();
            }

            public void AddEmpleadoRow(EmpleadoRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the typed class on Clone and Copy, so copied rows keep accessors such as
                // RetiroFecha and NumVinculacion.
                return new EmpleadoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row this table creates is an EmpleadoRow, which makes the cast in the
                // indexer safe for rows produced by fills.
                return new EmpleadoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EmpleadoRow);
            }
        }

        public partial class EmpleadoRow : DataRow
        {
            private EmpleadoDataTable tabla;

            internal EmpleadoRow(DataRowBuilder rb) : base(rb)
            {
                // Stored once so each of the ten accessors reaches its column without a lookup by
                // name.
                this.tabla = (EmpleadoDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                // Decimal cell: a row whose NumVinculacion is DBNull throws here, so rows built
                // piecemeal should set it before it is read.
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public DateTime RetiroFecha
            {
                // Reading RetiroFecha while it is DBNull throws InvalidCastException. DateTime has
                // no null to return, so branch on IsRetiroFechaNull first.
                get { return (DateTime)this[this.tabla.RetiroFechaColumn]; }
                set { this[this.tabla.RetiroFechaColumn] = value; }
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            public DateTime FechaIni
            {
                // FechaIni shares RetiroFecha's rule: an unset value throws on read rather than
                // giving a default date.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public string ResideEnElExterior
            {
                // String columns return the stored text unchanged, and an unset one throws instead
                // of returning null.
                get { return (string)this[this.tabla.ResideEnElExteriorColumn]; }
                set { this[this.tabla.ResideEnElExteriorColumn] = value; }
            }

            public string ResExtConEps
            {
                get { return (string)this[this.tabla.ResExtConEpsColumn]; }
                set { this[this.tabla.ResExtConEpsColumn] = value; }
            }

            public decimal CodTipoCotizante
            {
                // CodTipoCotizante and CodSubtipoCotizante are independent decimal columns.
                // Setting one does not fill or check the other.
                get { return (decimal)this[this.tabla.CodTipoCotizanteColumn]; }
                set { this[this.tabla.CodTipoCotizanteColumn] = value; }
            }

            public decimal CodSubtipoCotizante
            {
                get { return (decimal)this[this.tabla.CodSubtipoCotizanteColumn]; }
                set { this[this.tabla.CodSubtipoCotizanteColumn] = value; }
            }

            public string ExtranjeroNoPension
            {
                get { return (string)this[this.tabla.ExtranjeroNoPensionColumn]; }
                set { this[this.tabla.ExtranjeroNoPensionColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsRetiroFechaNull()
            {
                // Through this API, this is the only way to spot an unset RetiroFecha, because the
                // typed getter cannot return null.
                return this.IsNull(this.tabla.RetiroFechaColumn);
            }

            public void SetRetiroFechaNull()
            {
                // Puts RetiroFecha back to DBNull. Later reads of RetiroFecha throw until a date
                // is assigned again.
                this[this.tabla.RetiroFechaColumn] = DBNull.Value;
            }

            public bool IsCodEmpleadoNull()
            {
                return this.IsNull(this.tabla.CodEmpleadoColumn);
            }

            public void SetCodEmpleadoNull()
            {
                this[this.tabla.CodEmpleadoColumn] = DBNull.Value;
            }

            public bool IsVinculacionDetNull()
            {
                return this.IsNull(this.tabla.VinculacionDetColumn);
            }

            public void SetVinculacionDetNull()
            {
                this[this.tabla.VinculacionDetColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsResideEnElExteriorNull()
            {
                return this.IsNull(this.tabla.ResideEnElExteriorColumn);
            }

            public void SetResideEnElExteriorNull()
            {
                this[this.tabla.ResideEnElExteriorColumn] = DBNull.Value;
            }

            public bool IsResExtConEpsNull()
            {
                return this.IsNull(this.tabla.ResExtConEpsColumn);
            }

            public void SetResExtConEpsNull()
            {
                this[this.tabla.ResExtConEpsColumn] = DBNull.Value;
            }

            public bool IsCodTipoCotizanteNull()
            {
                return this.IsNull(this.tabla.CodTipoCotizanteColumn);
            }

            public void SetCodTipoCotizanteNull()
            {
                this[this.tabla.CodTipoCotizanteColumn] = DBNull.Value;
            }

            public bool IsCodSubtipoCotizanteNull()
            {
                return this.IsNull(this.tabla.CodSubtipoCotizanteColumn);
            }

            public void SetCodSubtipoCotizanteNull()
            {
                this[this.tabla.CodSubtipoCotizanteColumn] = DBNull.Value;
            }

            public bool IsExtranjeroNoPensionNull()
            {
                // Same null test as the other string columns. An empty string is a value and
                // reports false here.
                return this.IsNull(this.tabla.ExtranjeroNoPensionColumn);
            }

            public void SetExtranjeroNoPensionNull()
            {
                this[this.tabla.ExtranjeroNoPensionColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class EsquemaEmpDataTable : TypedTableBase<EsquemaEmpRow>
        {
            /// <summary>
            /// Six columns: FechaIngresoEmpresa as DateTime and five decimals. CodEsquema is typed
            /// like Esquema_TCL.CodEsquema in EsquemaDs, and CodGrupoRiesgo like
            /// GrupoRiesgo_TPP.CodGrupoRiesgo.
            /// </summary>
            private DataColumn columnaFechaIngresoEmpresa;
            private DataColumn columnaCodEsquema;
            private DataColumn columnaCodNivelContratacion;
            private DataColumn columnaCodGrupoRiesgo;
            private DataColumn columnaCodVinculacionNovedad;
            private DataColumn columnaBasico;

            public EsquemaEmpDataTable()
            {
                this.TableName = "EsquemaEmp";
                // Ordinals are FechaIngresoEmpresa 0, CodEsquema 1, CodNivelContratacion 2,
                // CodGrupoRiesgo 3, CodVinculacionNovedad 4 and Basico 5.
                this.columnaFechaIngresoEmpresa = new DataColumn("FechaIngresoEmpresa", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIngresoEmpresa);
                this.columnaCodEsquema = new DataColumn("CodEsquema", typeof(decimal));
                this.Columns.Add(this.columnaCodEsquema);
                this.columnaCodNivelContratacion = new DataColumn("CodNivelContratacion", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelContratacion);
                this.columnaCodGrupoRiesgo = new DataColumn("CodGrupoRiesgo", typeof(decimal));
                this.Columns.Add(this.columnaCodGrupoRiesgo);
                this.columnaCodVinculacionNovedad = new DataColumn("CodVinculacionNovedad", typeof(decimal));
                this.Columns.Add(this.columnaCodVinculacionNovedad);
                this.columnaBasico = new DataColumn("Basico", typeof(decimal));
                this.Columns.Add(this.columnaBasico);
            }

            protected EsquemaEmpDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaIngresoEmpresaColumn
            {
                get { return this.columnaFechaIngresoEmpresa; }
            }

            public DataColumn CodEsquemaColumn
            {
                get { return this.columnaCodEsquema; }
            }

            public DataColumn CodNivelContratacionColumn
            {
                get { return this.columnaCodNivelContratacion; }
            }

            public DataColumn CodGrupoRiesgoColumn
            {
                get { return this.columnaCodGrupoRiesgo; }
            }

            public DataColumn CodVinculacionNovedadColumn
            {
                get { return this.columnaCodVinculacionNovedad; }
            }

            public DataColumn BasicoColumn
            {
                get { return this.columnaBasico; }
            }

            /// <summary>
            /// Reflects Rows directly, so a table that is never filled reports 0 and the indexer
            /// has no valid position.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public EsquemaEmpRow this[int index]
            {
                get { return (EsquemaEmpRow)this.Rows[index]; }
            }

            public EsquemaEmpRow NewEsquemaEmpRow()
            {
                // Gives a detached EsquemaEmpRow. Its six cells stay DBNull until assigned, even
                // after AddEsquemaEmpRow.
                return (EsquemaEmpRow)this.NewRow();
            }

            public void AddEsquemaEmpRow(EsquemaEmpRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Used by Clone and Copy to keep the copy typed.
                return new EsquemaEmpDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EsquemaEmpRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EsquemaEmpRow);
            }
        }

        public partial class EsquemaEmpRow : DataRow
        {
            private EsquemaEmpDataTable tabla;

            internal EsquemaEmpRow(DataRowBuilder rb) : base(rb)
            {
                // All six accessors depend on this cached table and its column fields.
                this.tabla = (EsquemaEmpDataTable)this.Table;
            }

            public DateTime FechaIngresoEmpresa
            {
                // A DateTime cell: reading it while DBNull throws, so test
                // IsFechaIngresoEmpresaNull for rows where the date may be missing.
                get { return (DateTime)this[this.tabla.FechaIngresoEmpresaColumn]; }
                set { this[this.tabla.FechaIngresoEmpresaColumn] = value; }
            }

            public decimal CodEsquema
            {
                // Because this is decimal, as in EsquemaDs, a CodEsquema read here can be compared
                // with Esquema_TCLRow.CodEsquema directly.
                get { return (decimal)this[this.tabla.CodEsquemaColumn]; }
                set { this[this.tabla.CodEsquemaColumn] = value; }
            }

            public decimal CodNivelContratacion
            {
                get { return (decimal)this[this.tabla.CodNivelContratacionColumn]; }
                set { this[this.tabla.CodNivelContratacionColumn] = value; }
            }

            public decimal CodGrupoRiesgo
            {
                // Matches GrupoRiesgo_TPPRow.CodGrupoRiesgo in type, so no conversion is needed to
                // pair an EsquemaEmp row with its GrupoRiesgo_TPP row.
                get { return (decimal)this[this.tabla.CodGrupoRiesgoColumn]; }
                set { this[this.tabla.CodGrupoRiesgoColumn] = value; }
            }

            public decimal CodVinculacionNovedad
            {
                get { return (decimal)this[this.tabla.CodVinculacionNovedadColumn]; }
                set { this[this.tabla.CodVinculacionNovedadColumn] = value; }
            }

            public decimal Basico
            {
                // Basico is decimal, so it keeps exact decimal digits: 1234567.89 is stored and
                // read back as 1234567.89 without binary rounding.
                get { return (decimal)this[this.tabla.BasicoColumn]; }
                set { this[this.tabla.BasicoColumn] = value; }
            }

            public bool IsFechaIngresoEmpresaNull()
            {
                return this.IsNull(this.tabla.FechaIngresoEmpresaColumn);
            }

            public void SetFechaIngresoEmpresaNull()
            {
                this[this.tabla.FechaIngresoEmpresaColumn] = DBNull.Value;
            }

            public bool IsCodEsquemaNull()
            {
                return this.IsNull(this.tabla.CodEsquemaColumn);
            }

            public void SetCodEsquemaNull()
            {
                this[this.tabla.CodEsquemaColumn] = DBNull.Value;
            }

            public bool IsCodNivelContratacionNull()
            {
                return this.IsNull(this.tabla.CodNivelContratacionColumn);
            }

            public void SetCodNivelContratacionNull()
            {
                this[this.tabla.CodNivelContratacionColumn] = DBNull.Value;
            }

            public bool IsCodGrupoRiesgoNull()
            {
                return this.IsNull(this.tabla.CodGrupoRiesgoColumn);
            }

            public void SetCodGrupoRiesgoNull()
            {
                this[this.tabla.CodGrupoRiesgoColumn] = DBNull.Value;
            }

            public bool IsCodVinculacionNovedadNull()
            {
                return this.IsNull(this.tabla.CodVinculacionNovedadColumn);
            }

            public void SetCodVinculacionNovedadNull()
            {
                this[this.tabla.CodVinculacionNovedadColumn] = DBNull.Value;
            }

            public bool IsBasicoNull()
            {
                // Check this before doing arithmetic with Basico, since an unset Basico throws
                // rather than counting as 0.
                return this.IsNull(this.tabla.BasicoColumn);
            }

            public void SetBasicoNull()
            {
                this[this.tabla.BasicoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class FondoxEmpleado_TPPDataTable : TypedTableBase<FondoxEmpleado_TPPRow>
        {
            /// <summary>
            /// Five columns: CodFondoTipo, CodTercero and NovedadTipo as decimal, CodAlterno as
            /// string, and FechaEfectiva as DateTime.
            /// </summary>
            private DataColumn columnaCodFondoTipo;
            private DataColumn columnaCodAlterno;
            private DataColumn columnaCodTercero;
            private DataColumn columnaNovedadTipo;
            private DataColumn columnaFechaEfectiva;

            public FondoxEmpleado_TPPDataTable()
            {
                this.TableName = "FondoxEmpleado_TPP";
                // Ordinals CodFondoTipo 0, CodAlterno 1, CodTercero 2, NovedadTipo 3 and
                // FechaEfectiva 4. No key is set, so one fund type can appear on several rows, for
                // example with different FechaEfectiva values.
                this.columnaCodFondoTipo = new DataColumn("CodFondoTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodFondoTipo);
                this.columnaCodAlterno = new DataColumn("CodAlterno", typeof(string));
                this.Columns.Add(this.columnaCodAlterno);
                this.columnaCodTercero = new DataColumn("CodTercero", typeof(decimal));
                this.Columns.Add(this.columnaCodTercero);
                this.columnaNovedadTipo = new DataColumn("NovedadTipo", typeof(decimal));
                this.Columns.Add(this.columnaNovedadTipo);
                this.columnaFechaEfectiva = new DataColumn("FechaEfectiva", typeof(DateTime));
                this.Columns.Add(this.columnaFechaEfectiva);
            }

            protected FondoxEmpleado_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodFondoTipoColumn
            {
                get { return this.columnaCodFondoTipo; }
            }

            public DataColumn CodAlternoColumn
            {
                get { return this.columnaCodAlterno; }
            }

            public DataColumn CodTerceroColumn
            {
                get { return this.columnaCodTercero; }
            }

            public DataColumn NovedadTipoColumn
            {
                get { return this.columnaNovedadTipo; }
            }

            public DataColumn FechaEfectivaColumn
            {
                get { return this.columnaFechaEfectiva; }
            }

            public int Count
            {
                // Counts every row in Rows. Rows are kept in insertion order and are not sorted by
                // FechaEfectiva or any other column.
                get { return this.Rows.Count; }
            }

            public FondoxEmpleado_TPPRow this[int index]
            {
                get { return (FondoxEmpleado_TPPRow)this.Rows[index]; }
            }

            public FondoxEmpleado_TPPRow NewFondoxEmpleado_TPPRow()
            {
                // Returns the typed row with all five cells DBNull. Assign the needed cells, then
                // add it with AddFondoxEmpleado_TPPRow.
                return (FondoxEmpleado_TPPRow)this.NewRow();
            }

            public void AddFondoxEmpleado_TPPRow(FondoxEmpleado_TPPRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Lets Clone and Copy produce a FondoxEmpleado_TPPDataTable, so copied rows keep
                // their typed accessors.
                return new FondoxEmpleado_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FondoxEmpleado_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FondoxEmpleado_TPPRow);
            }
        }

        public partial class FondoxEmpleado_TPPRow : DataRow
        {
            private FondoxEmpleado_TPPDataTable tabla;

            internal FondoxEmpleado_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // Cast once and reused by the five accessors below.
                this.tabla = (FondoxEmpleado_TPPDataTable)this.Table;
            }

            public decimal CodFondoTipo
            {
                // CodFondoTipo here and TipoFondo in FondoEmpresa are both decimal but carry
                // different column names. Code that matches the two tables has to map one name to
                // the other itself.
                get { return (decimal)this[this.tabla.CodFondoTipoColumn]; }
                set { this[this.tabla.CodFondoTipoColumn] = value; }
            }

            public string CodAlterno
            {
                get { return (string)this[this.tabla.CodAlternoColumn]; }
                set { this[this.tabla.CodAlternoColumn] = value; }
            }

            public decimal CodTercero
            {
                get { return (decimal)this[this.tabla.CodTerceroColumn]; }
                set { this[this.tabla.CodTerceroColumn] = value; }
            }

            public decimal NovedadTipo
            {
                get { return (decimal)this[this.tabla.NovedadTipoColumn]; }
                set { this[this.tabla.NovedadTipoColumn] = value; }
            }

            public DateTime FechaEfectiva
            {
                // Reading FechaEfectiva while DBNull throws InvalidCastException. Comparing dates
                // across rows needs an IsFechaEfectivaNull check on each row first.
                get { return (DateTime)this[this.tabla.FechaEfectivaColumn]; }
                set { this[this.tabla.FechaEfectivaColumn] = value; }
            }

            public bool IsCodFondoTipoNull()
            {
                return this.IsNull(this.tabla.CodFondoTipoColumn);
            }

            public void SetCodFondoTipoNull()
            {
                this[this.tabla.CodFondoTipoColumn] = DBNull.Value;
            }

            public bool IsCodAlternoNull()
            {
                return this.IsNull(this.tabla.CodAlternoColumn);
            }

            public void SetCodAlternoNull()
            {
                this[this.tabla.CodAlternoColumn] = DBNull.Value;
            }

            public bool IsCodTerceroNull()
            {
                return this.IsNull(this.tabla.CodTerceroColumn);
            }

            public void SetCodTerceroNull()
            {
                this[this.tabla.CodTerceroColumn] = DBNull.Value;
            }

            public bool IsNovedadTipoNull()
            {
                return this.IsNull(this.tabla.NovedadTipoColumn);
            }

            public void SetNovedadTipoNull()
            {
                this[this.tabla.NovedadTipoColumn] = DBNull.Value;
            }

            public bool IsFechaEfectivaNull()
            {
                // True for any row whose FechaEfectiva was never assigned or was cleared with
                // SetFechaEfectivaNull.
                return this.IsNull(this.tabla.FechaEfectivaColumn);
            }

            public void SetFechaEfectivaNull()
            {
                this[this.tabla.FechaEfectivaColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class FIATOTALICBF_TCLDataTable : TypedTableBase<FIATOTALICBF_TCLRow>
        {

            /// <summary>
            /// Only the table name is set. With no columns, a row created here has an empty
            /// ItemArray, and reading a cell by column name throws until such a column exists.
            /// </summary>
            public FIATOTALICBF_TCLDataTable()
            {
                this.TableName = "FIATOTALICBF_TCL";
            }

            protected FIATOTALICBF_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                // Counts rows even though they carry no typed fields.
                get { return this.Rows.Count; }
            }

            public FIATOTALICBF_TCLRow this[int index]
            {
                get { return (FIATOTALICBF_TCLRow)this.Rows[index]; }
            }

            public FIATOTALICBF_TCLRow NewFIATOTALICBF_TCLRow()
            {
                // The row returned here has no cells while the table has no columns.
                return (FIATOTALICBF_TCLRow)this.NewRow();
            }

            public void AddFIATOTALICBF_TCLRow(FIATOTALICBF_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy still get the typed class. They copy whatever columns the table
                // has at that moment.
                return new FIATOTALICBF_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FIATOTALICBF_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FIATOTALICBF_TCLRow);
            }
        }

        public partial class FIATOTALICBF_TCLRow : DataRow
        {
            private FIATOTALICBF_TCLDataTable tabla;

            internal FIATOTALICBF_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // No member of this row class reads the cached table. Values are reached through
                // the base DataRow indexer by name or position.
                this.tabla = (FIATOTALICBF_TCLDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class FIATOTALMEN_TCLDataTable : TypedTableBase<FIATOTALMEN_TCLRow>
        {

            public FIATOTALMEN_TCLDataTable()
            {
                // Like FIATOTALICBF_TCL, this table is named but declares no columns.
                this.TableName = "FIATOTALMEN_TCL";
            }

            protected FIATOTALMEN_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FIATOTALMEN_TCLRow this[int index]
            {
                get { return (FIATOTALMEN_TCLRow)this.Rows[index]; }
            }

            public FIATOTALMEN_TCLRow NewFIATOTALMEN_TCLRow()
            {
                // Yields a typed row with as many cells as the table has columns, which is none at
                // construction.
                return (FIATOTALMEN_TCLRow)this.NewRow();
            }

            public void AddFIATOTALMEN_TCLRow(FIATOTALMEN_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FIATOTALMEN_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FIATOTALMEN_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FIATOTALMEN_TCLRow);
            }
        }

        public partial class FIATOTALMEN_TCLRow : DataRow
        {
            private FIATOTALMEN_TCLDataTable tabla;

            internal FIATOTALMEN_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // The row class adds nothing beyond the cached table. All access goes through the
                // base DataRow members.
                this.tabla = (FIATOTALMEN_TCLDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class FIATOTAL_TCLDataTable : TypedTableBase<FIATOTAL_TCLRow>
        {

            public FIATOTAL_TCLDataTable()
            {
                // Named FIATOTAL_TCL with no columns defined here.
                this.TableName = "FIATOTAL_TCL";
            }

            protected FIATOTAL_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FIATOTAL_TCLRow this[int index]
            {
                get { return (FIATOTAL_TCLRow)this.Rows[index]; }
            }

            public FIATOTAL_TCLRow NewFIATOTAL_TCLRow()
            {
                // The cast holds because NewRowFromBuilder returns this typed class for every row.
                return (FIATOTAL_TCLRow)this.NewRow();
            }

            public void AddFIATOTAL_TCLRow(FIATOTAL_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FIATOTAL_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FIATOTAL_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FIATOTAL_TCLRow);
            }
        }

        public partial class FIATOTAL_TCLRow : DataRow
        {
            private FIATOTAL_TCLDataTable tabla;

            internal FIATOTAL_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Holds the owning table, as in the other row classes. There are no typed
                // properties to use it.
                this.tabla = (FIATOTAL_TCLDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class FIA_TCLDataTable : TypedTableBase<FIA_TCLRow>
        {

            public FIA_TCLDataTable()
            {
                // Named FIA_TCL with no columns declared in this constructor.
                this.TableName = "FIA_TCL";
            }

            protected FIA_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                // Mirrors Rows.Count for this untyped-column table.
                get { return this.Rows.Count; }
            }

            public FIA_TCLRow this[int index]
            {
                get { return (FIA_TCLRow)this.Rows[index]; }
            }

            public FIA_TCLRow NewFIA_TCLRow()
            {
                return (FIA_TCLRow)this.NewRow();
            }

            public void AddFIA_TCLRow(FIA_TCLRow row)
            {
                // Adds the row like the other tables. Rows.Add throws if the row already belongs
                // to a table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FIA_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FIA_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FIA_TCLRow);
            }
        }

        public partial class FIA_TCLRow : DataRow
        {
            private FIA_TCLDataTable tabla;

            internal FIA_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Creation only succeeds for rows built by FIA_TCLDataTable, because this cast
                // would throw for any other table type.
                this.tabla = (FIA_TCLDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class FiaDet_TCLDataTable : TypedTableBase<FiaDet_TCLRow>
        {

            public FiaDet_TCLDataTable()
            {
                // Named FiaDet_TCL with no columns of its own.
                this.TableName = "FiaDet_TCL";
            }

            protected FiaDet_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FiaDet_TCLRow this[int index]
            {
                get { return (FiaDet_TCLRow)this.Rows[index]; }
            }

            public FiaDet_TCLRow NewFiaDet_TCLRow()
            {
                // A row created here is detached until AddFiaDet_TCLRow puts it in Rows.
                return (FiaDet_TCLRow)this.NewRow();
            }

            public void AddFiaDet_TCLRow(FiaDet_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FiaDet_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FiaDet_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FiaDet_TCLRow);
            }
        }

        public partial class FiaDet_TCLRow : DataRow
        {
            private FiaDet_TCLDataTable tabla;

            internal FiaDet_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // The row exposes no typed fields, so cell values are reached through the base
                // DataRow indexer.
                this.tabla = (FiaDet_TCLDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class FiaTotalAfp_TCLDataTable : TypedTableBase<FiaTotalAfp_TCLRow>
        {

            public FiaTotalAfp_TCLDataTable()
            {
                // Named FiaTotalAfp_TCL with no columns at construction.
                this.TableName = "FiaTotalAfp_TCL";
            }

            protected FiaTotalAfp_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FiaTotalAfp_TCLRow this[int index]
            {
                get { return (FiaTotalAfp_TCLRow)this.Rows[index]; }
            }

            public FiaTotalAfp_TCLRow NewFiaTotalAfp_TCLRow()
            {
                // Returns the typed row class, whose only member beyond DataRow is the cached
                // table.
                return (FiaTotalAfp_TCLRow)this.NewRow();
            }

            public void AddFiaTotalAfp_TCLRow(FiaTotalAfp_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FiaTotalAfp_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FiaTotalAfp_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FiaTotalAfp_TCLRow);
            }
        }

        public partial class FiaTotalAfp_TCLRow : DataRow
        {
            private FiaTotalAfp_TCLDataTable tabla;

            internal FiaTotalAfp_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Stores the owning table. No property here uses it.
                this.tabla = (FiaTotalAfp_TCLDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class FiaTotalEps_TCLDataTable : TypedTableBase<FiaTotalEps_TCLRow>
        {

            public FiaTotalEps_TCLDataTable()
            {
                // Named FiaTotalEps_TCL with no columns defined.
                this.TableName = "FiaTotalEps_TCL";
            }

            protected FiaTotalEps_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FiaTotalEps_TCLRow this[int index]
            {
                get { return (FiaTotalEps_TCLRow)this.Rows[index]; }
            }

            public FiaTotalEps_TCLRow NewFiaTotalEps_TCLRow()
            {
                // Produces a detached row of the typed class.
                return (FiaTotalEps_TCLRow)this.NewRow();
            }

            public void AddFiaTotalEps_TCLRow(FiaTotalEps_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FiaTotalEps_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FiaTotalEps_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FiaTotalEps_TCLRow);
            }
        }

        public partial class FiaTotalEps_TCLRow : DataRow
        {
            private FiaTotalEps_TCLDataTable tabla;

            internal FiaTotalEps_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // As in the other column-less tables, this row offers no typed accessors.
                this.tabla = (FiaTotalEps_TCLDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class FiaTotalSena_TCLDataTable : TypedTableBase<FiaTotalSena_TCLRow>
        {

            public FiaTotalSena_TCLDataTable()
            {
                // Named FiaTotalSena_TCL with no columns declared.
                this.TableName = "FiaTotalSena_TCL";
            }

            protected FiaTotalSena_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FiaTotalSena_TCLRow this[int index]
            {
                get { return (FiaTotalSena_TCLRow)this.Rows[index]; }
            }

            public FiaTotalSena_TCLRow NewFiaTotalSena_TCLRow()
            {
                return (FiaTotalSena_TCLRow)this.NewRow();
            }

            public void AddFiaTotalSena_TCLRow(FiaTotalSena_TCLRow row)
            {
                // After this call the row is counted by Count and reachable through the indexer.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FiaTotalSena_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FiaTotalSena_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FiaTotalSena_TCLRow);
            }
        }

        public partial class FiaTotalSena_TCLRow : DataRow
        {
            private FiaTotalSena_TCLDataTable tabla;

            internal FiaTotalSena_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Cached table reference with no typed property reading it.
                this.tabla = (FiaTotalSena_TCLDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class SecuenciaFormularioDataTable : TypedTableBase<SecuenciaFormularioRow>
        {

            public SecuenciaFormularioDataTable()
            {
                // Named SecuenciaFormulario, the last table registered in the DataSet constructor,
                // with no columns at construction.
                this.TableName = "SecuenciaFormulario";
            }

            protected SecuenciaFormularioDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public SecuenciaFormularioRow this[int index]
            {
                get { return (SecuenciaFormularioRow)this.Rows[index]; }
            }

            public SecuenciaFormularioRow NewSecuenciaFormularioRow()
            {
                return (SecuenciaFormularioRow)this.NewRow();
            }

            public void AddSecuenciaFormularioRow(SecuenciaFormularioRow row)
            {
                // Rows.Add rejects a row that already belongs to a table, so each row is added
                // once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new SecuenciaFormularioDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SecuenciaFormularioRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SecuenciaFormularioRow);
            }
        }

        public partial class SecuenciaFormularioRow : DataRow
        {
            private SecuenciaFormularioDataTable tabla;

            internal SecuenciaFormularioRow(DataRowBuilder rb) : base(rb)
            {
                // Like the other column-less tables, this row only caches its owning table.
                this.tabla = (SecuenciaFormularioDataTable)this.Table;
            }
        }

        /// <summary>
        /// An immutable pair of a typed row and the DataRowAction that applied to it. Both are
        /// fixed in the constructor and exposed without setters.
        /// </summary>
        public class FIATOTALICBF_TCLRowChangeEvent : EventArgs
        {
            private FIATOTALICBF_TCLRow eventRow;
            private DataRowAction eventAction;

            public FIATOTALICBF_TCLRowChangeEvent(FIATOTALICBF_TCLRow row, DataRowAction action)
            {
                // Keeps the reference it receives. There is no null check, so a null row is
                // accepted and later returned as is.
                this.eventRow = row;
                this.eventAction = action;
            }

            public FIATOTALICBF_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                // DataRowAction names what happened to the row, for example Add, Change or Delete.
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The same read-only row and action pair, typed for FIATOTALMEN_TCLRow.
        /// </summary>
        public class FIATOTALMEN_TCLRowChangeEvent : EventArgs
        {
            private FIATOTALMEN_TCLRow eventRow;
            private DataRowAction eventAction;

            public FIATOTALMEN_TCLRowChangeEvent(FIATOTALMEN_TCLRow row, DataRowAction action)
            {
                // Both values are set only here. The Row and Action properties have no setters.
                this.eventRow = row;
                this.eventAction = action;
            }

            public FIATOTALMEN_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The read-only pair for FIATOTAL_TCLRow. The row it carries has no typed fields, so
        /// readers use the base DataRow indexer.
        /// </summary>
        public class FIATOTAL_TCLRowChangeEvent : EventArgs
        {
            private FIATOTAL_TCLRow eventRow;
            private DataRowAction eventAction;

            public FIATOTAL_TCLRowChangeEvent(FIATOTAL_TCLRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public FIATOTAL_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The read-only pair for FIA_TCLRow, filled only through the constructor.
        /// </summary>
        public class FIA_TCLRowChangeEvent : EventArgs
        {
            private FIA_TCLRow eventRow;
            private DataRowAction eventAction;

            public FIA_TCLRowChangeEvent(FIA_TCLRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public FIA_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The pair for FiaAfiliacionModo_TCLRow. Its Row gives typed access to Codigo and Valor,
        /// which still follow the DBNull rules of that row class.
        /// </summary>
        public class FiaAfiliacionModo_TCLRowChangeEvent : EventArgs
        {
            private FiaAfiliacionModo_TCLRow eventRow;
            private DataRowAction eventAction;

            public FiaAfiliacionModo_TCLRowChangeEvent(FiaAfiliacionModo_TCLRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public FiaAfiliacionModo_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The read-only pair for FiaDet_TCLRow.
        /// </summary>
        public class FiaDet_TCLRowChangeEvent : EventArgs
        {
            private FiaDet_TCLRow eventRow;
            private DataRowAction eventAction;

            public FiaDet_TCLRowChangeEvent(FiaDet_TCLRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public FiaDet_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The read-only pair for FiaTotalAfp_TCLRow, holding whatever row and action the
        /// constructor received.
        /// </summary>
        public class FiaTotalAfp_TCLRowChangeEvent : EventArgs
        {
            private FiaTotalAfp_TCLRow eventRow;
            private DataRowAction eventAction;

            public FiaTotalAfp_TCLRowChangeEvent(FiaTotalAfp_TCLRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public FiaTotalAfp_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The read-only pair for FiaTotalEps_TCLRow.
        /// </summary>
        public class FiaTotalEps_TCLRowChangeEvent : EventArgs
        {
            private FiaTotalEps_TCLRow eventRow;
            private DataRowAction eventAction;

            public FiaTotalEps_TCLRowChangeEvent(FiaTotalEps_TCLRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public FiaTotalEps_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The read-only pair for FiaTotalSena_TCLRow.
        /// </summary>
        public class FiaTotalSena_TCLRowChangeEvent : EventArgs
        {
            private FiaTotalSena_TCLRow eventRow;
            private DataRowAction eventAction;

            public FiaTotalSena_TCLRowChangeEvent(FiaTotalSena_TCLRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public FiaTotalSena_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The pair for FondoEmpresaRow. Reading Row.TipoFondo or Row.CodTercero still throws if
        /// the cell is DBNull.
        /// </summary>
        public class FondoEmpresaRowChangeEvent : EventArgs
        {
            private FondoEmpresaRow eventRow;
            private DataRowAction eventAction;

            public FondoEmpresaRowChangeEvent(FondoEmpresaRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public FondoEmpresaRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The pair for FondoxEmpleado_TPPRow. When Action is Delete, reading a cell's current
        /// value from the row throws, because a deleted row has no current version.
        /// </summary>
        public class FondoxEmpleado_TPPRowChangeEvent : EventArgs
        {
            private FondoxEmpleado_TPPRow eventRow;
            private DataRowAction eventAction;

            public FondoxEmpleado_TPPRowChangeEvent(FondoxEmpleado_TPPRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public FondoxEmpleado_TPPRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The pair for GrupoRiesgo_TPPRow, set once in the constructor.
        /// </summary>
        public class GrupoRiesgo_TPPRowChangeEvent : EventArgs
        {
            private GrupoRiesgo_TPPRow eventRow;
            private DataRowAction eventAction;

            public GrupoRiesgo_TPPRowChangeEvent(GrupoRiesgo_TPPRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public GrupoRiesgo_TPPRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The pair for ModoTipoRow. The five typed accessors are reachable through Row.
        /// </summary>
        public class ModoTipoRowChangeEvent : EventArgs
        {
            private ModoTipoRow eventRow;
            private DataRowAction eventAction;

            public ModoTipoRowChangeEvent(ModoTipoRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public ModoTipoRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The read-only pair for SecuenciaFormularioRow.
        /// </summary>
        public class SecuenciaFormularioRowChangeEvent : EventArgs
        {
            private SecuenciaFormularioRow eventRow;
            private DataRowAction eventAction;

            public SecuenciaFormularioRowChangeEvent(SecuenciaFormularioRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public SecuenciaFormularioRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                get { return this.eventAction; }
            }
        }

        /// <summary>
        /// The pair for VariableEsquema_TCLRow. Row.Valor throws if the Valor cell is DBNull, so
        /// readers test IsValorNull first.
        /// </summary>
        public class VariableEsquema_TCLRowChangeEvent : EventArgs
        {
            private VariableEsquema_TCLRow eventRow;
            private DataRowAction eventAction;

            public VariableEsquema_TCLRowChangeEvent(VariableEsquema_TCLRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public VariableEsquema_TCLRow Row
            {
                get { return this.eventRow; }
            }

            public DataRowAction Action
            {
                // Returns the action captured at construction. It does not change if the row is
                // modified afterwards.
                get { return this.eventAction; }
            }
        }
    }
}
