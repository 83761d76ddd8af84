/*
 * Holds three in-memory tables, CompensatorioDerecho, DetalleHorasEmpleado and
 * CompensatorioEmpleado, inside one typed DataSet, with strongly typed row classes that read and
 * write cells through fixed DataColumn objects. The DataSet constructor creates the tables and
 * registers them. Each table constructor creates its columns and keeps each one in a field. Each
 * row caches its owning table, and its properties index the row by that table's column fields.
 * Callers create a row with the NewXRow method, set its properties, then append it with AddXRow;
 * until a property is set its cell holds DBNull and its getter throws, so IsXNull is the check to
 * make first.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CompensatorioProcesoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CompensatorioProcesoDs : DataSet
    {
        /// <summary>
        /// One field per table, assigned once in the constructor and returned by the matching
        /// property; each is the same object placed in Tables, so reading through the property or
        /// through Tables by name reaches the same rows.
        /// </summary>
        private CompensatorioDerechoDataTable tablaCompensatorioDerecho;
        private DetalleHorasEmpleadoDataTable tablaDetalleHorasEmpleado;
        private CompensatorioEmpleadoDataTable tablaCompensatorioEmpleado;

        /// <summary>
        /// Creates each table, then adds it to Tables; the add order fixes the index order, so
        /// Tables[0] is CompensatorioDerecho, Tables[1] DetalleHorasEmpleado and Tables[2]
        /// CompensatorioEmpleado. No relation, key or constraint is declared here, so the two
        /// NumVinculacion columns are not linked and matching them is left to callers.
        /// </summary>
        public CompensatorioProcesoDs()
        {
            this.DataSetName = "CompensatorioProcesoDs";
            this.tablaCompensatorioDerecho = new CompensatorioDerechoDataTable();
            this.Tables.Add(this.tablaCompensatorioDerecho);
            this.tablaDetalleHorasEmpleado = new DetalleHorasEmpleadoDataTable();
            this.Tables.Add(this.tablaDetalleHorasEmpleado);
            this.tablaCompensatorioEmpleado = new CompensatorioEmpleadoDataTable();
            this.Tables.Add(this.tablaCompensatorioEmpleado);
        }

        /// <summary>
        /// Returns the field set in the constructor instead of looking the table up by name in
        /// Tables.
        /// </summary>
        public CompensatorioDerechoDataTable CompensatorioDerecho
        {
            get { return this.tablaCompensatorioDerecho; }
        }

        public DetalleHorasEmpleadoDataTable DetalleHorasEmpleado
        {
            get { return this.tablaDetalleHorasEmpleado; }
        }

        public CompensatorioEmpleadoDataTable CompensatorioEmpleado
        {
            get { return this.tablaCompensatorioEmpleado; }
        }

        [Serializable]
        public partial class CompensatorioDerechoDataTable : TypedTableBase<CompensatorioDerechoRow>
        {
            /// <summary>
            /// Table of two decimal columns, NumVinculacion and LimiteHoras; the row properties
            /// index cells by these exact column objects, so each field must hold the column
            /// actually added to Columns.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaLimiteHoras;

            /// <summary>
            /// Columns get no DefaultValue and keep AllowDBNull at its default of true, so a new
            /// row holds DBNull in both cells until they are set. A DataSet rejects a second table
            /// with the same name and namespace, so the names given to the three tables must stay
            /// distinct.
            /// </summary>
            public CompensatorioDerechoDataTable()
            {
                this.TableName = "CompensatorioDerecho";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaLimiteHoras = new DataColumn("LimiteHoras", typeof(decimal));
                this.Columns.Add(this.columnaLimiteHoras);
            }

            /// <summary>
            /// Used when the table is rebuilt from serialized state; it hands that state straight
            /// to the DataTable base constructor.
            /// </summary>
            protected CompensatorioDerechoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn LimiteHorasColumn
            {
                get { return this.columnaLimiteHoras; }
            }

            /// <summary>
            /// Same as Rows.Count, which still includes rows marked Deleted until AcceptChanges
            /// removes them: with 3 accepted rows and 1 then deleted, this returns 3, and 2 after
            /// AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at the given position; an index outside 0 to Count-1 makes Rows throw,
            /// and the cast holds for rows this table builds through NewRowFromBuilder.
            /// </summary>
            public CompensatorioDerechoRow this[int index]
            {
                get { return (CompensatorioDerechoRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row built through NewRowFromBuilder; it shares this table's
            /// schema but is not in Rows until AddCompensatorioDerechoRow is called.
            /// </summary>
            public CompensatorioDerechoRow NewCompensatorioDerechoRow()
            {
                return (CompensatorioDerechoRow)this.NewRow();
            }

            /// <summary>
            /// DataRowCollection.Add throws ArgumentException for a row that already belongs to a
            /// table or was made by another table, and ArgumentNullException for null.
            /// </summary>
            public void AddCompensatorioDerechoRow(CompensatorioDerechoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The DataTable base calls this when it clones or copies the table, so Clone and Copy
            /// return this typed class rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CompensatorioDerechoDataTable();
            }

            /// <summary>
            /// Hook through which NewRow creates rows; without it the casts in
            /// NewCompensatorioDerechoRow and the indexer would fail on a plain DataRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CompensatorioDerechoRow(builder);
            }

            /// <summary>
            /// Row type the base class uses when it creates arrays of rows for this table.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(CompensatorioDerechoRow);
            }
        }

        public partial class CompensatorioDerechoRow : DataRow
        {
            /// <summary>
            /// Owning table cast once from the base Table property, giving every property direct
            /// access to the column objects.
            /// </summary>
            private CompensatorioDerechoDataTable tabla;

            /// <summary>
            /// Internal, so code outside this assembly gets rows only through the table. The base
            /// constructor binds the row to the builder's table first, which is why Table can be
            /// read and cast here.
            /// </summary>
            internal CompensatorioDerechoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CompensatorioDerechoDataTable)this.Table;
            }

            /// <summary>
            /// The getter unboxes the stored object to decimal, so on DBNull it throws
            /// InvalidCastException; test IsNumVinculacionNull first. The setter boxes the value
            /// into the cell.
            /// </summary>
            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public decimal LimiteHoras
            {
                get { return (decimal)this[this.tabla.LimiteHorasColumn]; }
                set { this[this.tabla.LimiteHorasColumn] = value; }
            }

            /// <summary>
            /// True while the cell holds DBNull, which includes a new row that was never assigned.
            /// </summary>
            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            /// <summary>
            /// Stores DBNull; this is the only way to clear the cell, since the decimal setter
            /// takes no null.
            /// </summary>
            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsLimiteHorasNull()
            {
                return this.IsNull(this.tabla.LimiteHorasColumn);
            }

            public void SetLimiteHorasNull()
            {
                this[this.tabla.LimiteHorasColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class DetalleHorasEmpleadoDataTable : TypedTableBase<DetalleHorasEmpleadoRow>
        {
            /// <summary>
            /// Ten columns: Valor and CodActoAdministrativo are decimal; ActoAdministrativoFecha,
            /// TmpFechaReaj, FechaLiquidacion and FechaOcurrencia are DateTime;
            /// ActoAdministrativoNumero, Obs, CodConcepto and TmpCodNomina are string.
            /// </summary>
            private DataColumn columnaValor;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaActoAdministrativoFecha;
            private DataColumn columnaActoAdministrativoNumero;
            private DataColumn columnaTmpFechaReaj;
            private DataColumn columnaObs;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaFechaLiquidacion;
            private DataColumn columnaFechaOcurrencia;
            private DataColumn columnaTmpCodNomina;

            /// <summary>
            /// Adds the columns in field order, so Columns[0] is Valor, Columns[3]
            /// ActoAdministrativoNumero and Columns[9] TmpCodNomina. None has a default value, so
            /// every cell of a new row starts as DBNull.
            /// </summary>
            public DetalleHorasEmpleadoDataTable()
            {
                this.TableName = "DetalleHorasEmpleado";
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaActoAdministrativoFecha = new DataColumn("ActoAdministrativoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaActoAdministrativoFecha);
                this.columnaActoAdministrativoNumero = new DataColumn("ActoAdministrativoNumero", typeof(string));
                this.Columns.Add(this.columnaActoAdministrativoNumero);
                this.columnaTmpFechaReaj = new DataColumn("TmpFechaReaj", typeof(DateTime));
                this.Columns.Add(this.columnaTmpFechaReaj);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaFechaLiquidacion = new DataColumn("FechaLiquidacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaLiquidacion);
                this.columnaFechaOcurrencia = new DataColumn("FechaOcurrencia", typeof(DateTime));
                this.Columns.Add(this.columnaFechaOcurrencia);
                this.columnaTmpCodNomina = new DataColumn("TmpCodNomina", typeof(string));
                this.Columns.Add(this.columnaTmpCodNomina);
            }

            /// <summary>
            /// Used when the table is rebuilt from serialized state; it hands that state to the
            /// DataTable base constructor.
            /// </summary>
            protected DetalleHorasEmpleadoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public DataColumn ActoAdministrativoFechaColumn
            {
                get { return this.columnaActoAdministrativoFecha; }
            }

            public DataColumn ActoAdministrativoNumeroColumn
            {
                get { return this.columnaActoAdministrativoNumero; }
            }

            public DataColumn TmpFechaReajColumn
            {
                get { return this.columnaTmpFechaReaj; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn FechaLiquidacionColumn
            {
                get { return this.columnaFechaLiquidacion; }
            }

            public DataColumn FechaOcurrenciaColumn
            {
                get { return this.columnaFechaOcurrencia; }
            }

            public DataColumn TmpCodNominaColumn
            {
                get { return this.columnaTmpCodNomina; }
            }

            /// <summary>
            /// Equals Rows.Count, so deleted rows still count until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public DetalleHorasEmpleadoRow this[int index]
            {
                get { return (DetalleHorasEmpleadoRow)this.Rows[index]; }
            }

            /// <summary>
            /// Detached new row with all ten cells DBNull; set the needed properties, then pass it
            /// to AddDetalleHorasEmpleadoRow.
            /// </summary>
            public DetalleHorasEmpleadoRow NewDetalleHorasEmpleadoRow()
            {
                return (DetalleHorasEmpleadoRow)this.NewRow();
            }

            /// <summary>
            /// The constructor declares no primary key or unique constraint, so two rows with
            /// identical values are both added.
            /// </summary>
            public void AddDetalleHorasEmpleadoRow(DetalleHorasEmpleadoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets Clone and Copy produce a DetalleHorasEmpleadoDataTable rather than a plain
            /// DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new DetalleHorasEmpleadoDataTable();
            }

            /// <summary>
            /// Makes NewRow return the typed row that NewDetalleHorasEmpleadoRow and the indexer
            /// cast to.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DetalleHorasEmpleadoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DetalleHorasEmpleadoRow);
            }
        }

        public partial class DetalleHorasEmpleadoRow : DataRow
        {
            /// <summary>
            /// Owning table cast once from Table; each property reaches its column through it.
            /// </summary>
            private DetalleHorasEmpleadoDataTable tabla;

            internal DetalleHorasEmpleadoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (DetalleHorasEmpleadoDataTable)this.Table;
            }

            /// <summary>
            /// Like each getter in this class, the cast throws InvalidCastException on DBNull, so
            /// read Valor only after IsValorNull returns false.
            /// </summary>
            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            /// <summary>
            /// DateTime cells follow the same rule: unboxing DBNull throws, so an unset date cannot
            /// be read as a default date.
            /// </summary>
            public DateTime ActoAdministrativoFecha
            {
                get { return (DateTime)this[this.tabla.ActoAdministrativoFechaColumn]; }
                set { this[this.tabla.ActoAdministrativoFechaColumn] = value; }
            }

            /// <summary>
            /// String getters fail the same way: an unset cell holds DBNull rather than a null
            /// reference, and the cast to string throws.
            /// </summary>
            public string ActoAdministrativoNumero
            {
                get { return (string)this[this.tabla.ActoAdministrativoNumeroColumn]; }
                set { this[this.tabla.ActoAdministrativoNumeroColumn] = value; }
            }

            public DateTime TmpFechaReaj
            {
                get { return (DateTime)this[this.tabla.TmpFechaReajColumn]; }
                set { this[this.tabla.TmpFechaReajColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public DateTime FechaLiquidacion
            {
                get { return (DateTime)this[this.tabla.FechaLiquidacionColumn]; }
                set { this[this.tabla.FechaLiquidacionColumn] = value; }
            }

            public DateTime FechaOcurrencia
            {
                get { return (DateTime)this[this.tabla.FechaOcurrenciaColumn]; }
                set { this[this.tabla.FechaOcurrenciaColumn] = value; }
            }

            public string TmpCodNomina
            {
                get { return (string)this[this.tabla.TmpCodNominaColumn]; }
                set { this[this.tabla.TmpCodNominaColumn] = value; }
            }

            /// <summary>
            /// Calls DataRow.IsNull with the column object, so this returns true for a DBNull cell,
            /// including every cell of a freshly created row.
            /// </summary>
            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            /// <summary>
            /// Writes DBNull; a row already in the table and in the Unchanged state becomes
            /// Modified, as with any other set.
            /// </summary>
            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public void SetCodActoAdministrativoNull()
            {
                this[this.tabla.CodActoAdministrativoColumn] = DBNull.Value;
            }

            public bool IsActoAdministrativoFechaNull()
            {
                return this.IsNull(this.tabla.ActoAdministrativoFechaColumn);
            }

            public void SetActoAdministrativoFechaNull()
            {
                this[this.tabla.ActoAdministrativoFechaColumn] = DBNull.Value;
            }

            public bool IsActoAdministrativoNumeroNull()
            {
                return this.IsNull(this.tabla.ActoAdministrativoNumeroColumn);
            }

            public void SetActoAdministrativoNumeroNull()
            {
                this[this.tabla.ActoAdministrativoNumeroColumn] = DBNull.Value;
            }

            public bool IsTmpFechaReajNull()
            {
                return this.IsNull(this.tabla.TmpFechaReajColumn);
            }

            public void SetTmpFechaReajNull()
            {
                this[this.tabla.TmpFechaReajColumn] = DBNull.Value;
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                this[this.tabla.ObsColumn] = DBNull.Value;
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsFechaLiquidacionNull()
            {
                return this.IsNull(this.tabla.FechaLiquidacionColumn);
            }

            public void SetFechaLiquidacionNull()
            {
                this[this.tabla.FechaLiquidacionColumn] = DBNull.Value;
            }

            public bool IsFechaOcurrenciaNull()
            {
                return this.IsNull(this.tabla.FechaOcurrenciaColumn);
            }

            public void SetFechaOcurrenciaNull()
            {
                this[this.tabla.FechaOcurrenciaColumn] = DBNull.Value;
            }

            public bool IsTmpCodNominaNull()
            {
                return this.IsNull(this.tabla.TmpCodNominaColumn);
            }

            /// <summary>
            /// Last pair of the ten; each column of this row has one Is...Null and one Set...Null
            /// method, in column order.
            /// </summary>
            public void SetTmpCodNominaNull()
            {
                this[this.tabla.TmpCodNominaColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class CompensatorioEmpleadoDataTable : TypedTableBase<CompensatorioEmpleadoRow>
        {
            /// <summary>
            /// Single decimal column, NumVinculacion. Its name matches the column in
            /// CompensatorioDerecho, but the tables are independent and nothing ties their values
            /// together.
            /// </summary>
            private DataColumn columnaNumVinculacion;

            /// <summary>
            /// Same build steps as the other tables: set the name, create the column, add it to
            /// Columns.
            /// </summary>
            public CompensatorioEmpleadoDataTable()
            {
                this.TableName = "CompensatorioEmpleado";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
            }

            protected CompensatorioEmpleadoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            /// <summary>
            /// Equals Rows.Count, so deleted rows count until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CompensatorioEmpleadoRow this[int index]
            {
                get { return (CompensatorioEmpleadoRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with NumVinculacion as DBNull; set it before calling
            /// AddCompensatorioEmpleadoRow if readers will use the getter.
            /// </summary>
            public CompensatorioEmpleadoRow NewCompensatorioEmpleadoRow()
            {
                return (CompensatorioEmpleadoRow)this.NewRow();
            }

            /// <summary>
            /// No key is declared, so adding two rows with the same NumVinculacion succeeds.
            /// </summary>
            public void AddCompensatorioEmpleadoRow(CompensatorioEmpleadoRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Lets Clone and Copy return a CompensatorioEmpleadoDataTable.
                return new CompensatorioEmpleadoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CompensatorioEmpleadoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CompensatorioEmpleadoRow);
            }
        }

        public partial class CompensatorioEmpleadoRow : DataRow
        {
            /// <summary>
            /// Owning table, cached at construction for column lookups.
            /// </summary>
            private CompensatorioEmpleadoDataTable tabla;

            internal CompensatorioEmpleadoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CompensatorioEmpleadoDataTable)this.Table;
            }

            /// <summary>
            /// Throws InvalidCastException on DBNull, as in the other row classes.
            /// </summary>
            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            /// <summary>
            /// Clears the cell to DBNull; IsNumVinculacionNull then returns true and the getter
            /// throws until a new value is set.
            /// </summary>
            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }
        }
    }
}
