/*
 * Defines a DataSet of nine tables: vinculation details with their pay values, increment rows,
 * retroactive periods, grade values, grid rows and increment concepts, plus two tables created
 * with no columns. The constructor creates and names every table. Only Incremento_TPP, DatosGrid
 * and IncrementoRetroActivo have typed properties; the rest are reached through Tables by name.
 * The typed tables override GetRowType and NewRowFromBuilder so their rows are their own row
 * classes. Those rows read and write by column name with unboxing casts, so a DBNull value throws
 * on read unless an IsNull helper is checked first.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de ProcesosBD (incrementos), en su forma más simple: las tablas que llena ProcesosBD y las que arman los procesos de incremento, con filas tipadas con las columnas que leen sus llamadores.
    /// </summary>
    public class ProcesosDs : DataSet
    {
        /// <summary>
        /// Each table's name comes from its own constructor and must match the string the
        /// properties below pass to Tables. Two tables with the same name would make Add throw
        /// DuplicateNameException.
        /// </summary>
        public ProcesosDs()
        {
            DataSetName = "ProcesosDs";
            Tables.Add(new VincDetIncDataTable());
            Tables.Add(new IncrementoVinculacionDataTable());
            Tables.Add(new IncrementoRetroActivoDataTable());
            // CargosIncremento, and Datos further down, are plain DataTables with no columns.
            // Their schema comes from whatever fills them, and their rows are untyped.
            Tables.Add(new CargosIncrementoDataTable());
            Tables.Add(new CargoValorDataTable());
            Tables.Add(new Incremento_TPPDataTable());
            Tables.Add(new DatosGridDataTable());
            // IncrementoConcepto has no typed property here, so callers reach it as
            // Tables["IncrementoConcepto"] and cast it.
            Tables.Add(new IncrementoConceptoDataTable());
            Tables.Add(new DatosDataTable());
        }

        /// <summary>
        /// This returns the instance created in the constructor while it stays in Tables. If it has
        /// been removed, the lookup yields null.
        /// </summary>
        public Incremento_TPPDataTable Incremento_TPP
        {
            get { return (Incremento_TPPDataTable)Tables["Incremento_TPP"]; }
        }

        public DatosGridDataTable DatosGrid
        {
            get { return (DatosGridDataTable)Tables["DatosGrid"]; }
        }

        /// <summary>
        /// This exposes the retroactive-period table. Its FechaFin can be tested for DBNull through
        /// the row class.
        /// </summary>
        public IncrementoRetroActivoDataTable IncrementoRetroActivo
        {
            get { return (IncrementoRetroActivoDataTable)Tables["IncrementoRetroActivo"]; }
        }

        /// <summary>
        /// Fourteen columns describing one vinculation detail with its dates and pay values.
        /// IncrementoVinculacion repeats the same names in the same order but types ValorActComp as
        /// string.
        /// </summary>
        public class VincDetIncDataTable : TypedTableBase<VincDetIncRow>
        {
            public VincDetIncDataTable() : base()
            {
                TableName = "VincDetInc";
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("NumVinculacion", typeof(decimal));
                Columns.Add("VinculacionDet", typeof(decimal));
                Columns.Add("CodVinculacionEstado", typeof(decimal));
                // Of the three dates, only FechaFin has a null test in the row class. Fecha and
                // FechaIni throw if read while DBNull.
                Columns.Add("Fecha", typeof(DateTime));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("FechaFin", typeof(DateTime));
                // Basico, CVBasico and Sueldo are independent decimal columns. Nothing in this
                // class derives one from another; each keeps whatever value is assigned.
                Columns.Add("Basico", typeof(decimal));
                Columns.Add("CVBasico", typeof(decimal));
                Columns.Add("Sueldo", typeof(decimal));
                Columns.Add("ValorActComp", typeof(decimal));
                // CodEncargo and GradoEncargo are strings and BasicoEncargo is a decimal. Of the
                // three, the row class has a null test only for CodEncargo.
                Columns.Add("CodEncargo", typeof(string));
                Columns.Add("GradoEncargo", typeof(string));
                Columns.Add("BasicoEncargo", typeof(decimal));
            }

            /// <summary>
            /// The cast holds for every row, because NewRowFromBuilder creates each one. An index
            /// outside the row range throws.
            /// </summary>
            public VincDetIncRow this[int index]
            {
                get { return (VincDetIncRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(VincDetIncRow);
            }

            /// <summary>
            /// NewRow and the load paths call this, which is what makes each row a VincDetIncRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VincDetIncRow(builder);
            }
        }

        public class VincDetIncRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so outside this assembly rows come only from the
            /// table's NewRow.
            /// </summary>
            internal VincDetIncRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The getter unboxes by column name. For a row just made by NewRow, reading
            /// CodEmpleado throws InvalidCastException because the column still holds DBNull.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this["VinculacionDet"]; }
                set { this["VinculacionDet"] = value; }
            }

            /// <summary>
            /// The state code is stored as a decimal, like the other codes in this table, and has
            /// no null test.
            /// </summary>
            public decimal CodVinculacionEstado
            {
                get { return (decimal)this["CodVinculacionEstado"]; }
                set { this["CodVinculacionEstado"] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this["Fecha"]; }
                set { this["Fecha"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            /// <summary>
            /// Returns true when no end date is stored. Check it before reading FechaFin, which
            /// would throw on DBNull.
            /// </summary>
            public bool IsFechaFinNull()
            {
                return IsNull("FechaFin");
            }

            public decimal Basico
            {
                get { return (decimal)this["Basico"]; }
                set { this["Basico"] = value; }
            }

            public decimal CVBasico
            {
                get { return (decimal)this["CVBasico"]; }
                set { this["CVBasico"] = value; }
            }

            public decimal Sueldo
            {
                get { return (decimal)this["Sueldo"]; }
                set { this["Sueldo"] = value; }
            }

            public decimal ValorActComp
            {
                get { return (decimal)this["ValorActComp"]; }
                set { this["ValorActComp"] = value; }
            }

            public string CodEncargo
            {
                get { return (string)this["CodEncargo"]; }
                set { this["CodEncargo"] = value; }
            }

            /// <summary>
            /// This is the only null test among the three encargo columns. GradoEncargo and
            /// BasicoEncargo throw on DBNull, and DataRow.IsNull with their column names is how to
            /// test them.
            /// </summary>
            public bool IsCodEncargoNull()
            {
                return IsNull("CodEncargo");
            }

            public string GradoEncargo
            {
                get { return (string)this["GradoEncargo"]; }
                set { this["GradoEncargo"] = value; }
            }

            public decimal BasicoEncargo
            {
                get { return (decimal)this["BasicoEncargo"]; }
                set { this["BasicoEncargo"] = value; }
            }
        }

        /// <summary>
        /// Same fourteen column names and order as VincDetInc, but ValorActComp is a string here.
        /// So the two tables don't share a schema, and that column's value changes type between
        /// them.
        /// </summary>
        public class IncrementoVinculacionDataTable : TypedTableBase<IncrementoVinculacionRow>
        {
            public IncrementoVinculacionDataTable() : base()
            {
                TableName = "IncrementoVinculacion";
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("NumVinculacion", typeof(decimal));
                Columns.Add("VinculacionDet", typeof(decimal));
                Columns.Add("CodVinculacionEstado", typeof(decimal));
                Columns.Add("Fecha", typeof(DateTime));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("FechaFin", typeof(DateTime));
                Columns.Add("Basico", typeof(decimal));
                Columns.Add("CVBasico", typeof(decimal));
                Columns.Add("Sueldo", typeof(decimal));
                // This column is a string, while ValorActComp is decimal in VincDetInc,
                // Incremento_TPP and DatosGrid.
                Columns.Add("ValorActComp", typeof(string));
                Columns.Add("CodEncargo", typeof(string));
                Columns.Add("GradoEncargo", typeof(string));
                Columns.Add("BasicoEncargo", typeof(decimal));
            }

            public IncrementoVinculacionRow this[int index]
            {
                get { return (IncrementoVinculacionRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(IncrementoVinculacionRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new IncrementoVinculacionRow(builder);
            }
        }

        public class IncrementoVinculacionRow : DataRow
        {
            /// <summary>
            /// This row class mirrors VincDetIncRow apart from the ValorActComp property.
            /// </summary>
            internal IncrementoVinculacionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this["VinculacionDet"]; }
                set { this["VinculacionDet"] = value; }
            }

            public decimal CodVinculacionEstado
            {
                get { return (decimal)this["CodVinculacionEstado"]; }
                set { this["CodVinculacionEstado"] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this["Fecha"]; }
                set { this["Fecha"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            /// <summary>
            /// Returns true when no end date is stored. Reading FechaFin without this check throws
            /// on DBNull.
            /// </summary>
            public bool IsFechaFinNull()
            {
                return IsNull("FechaFin");
            }

            public decimal Basico
            {
                get { return (decimal)this["Basico"]; }
                set { this["Basico"] = value; }
            }

            public decimal CVBasico
            {
                get { return (decimal)this["CVBasico"]; }
                set { this["CVBasico"] = value; }
            }

            public decimal Sueldo
            {
                get { return (decimal)this["Sueldo"]; }
                set { this["Sueldo"] = value; }
            }

            /// <summary>
            /// Uses "as string" instead of a cast, so DBNull comes back as null rather than
            /// throwing. It is the only getter in this DataSet that doesn't throw on DBNull.
            /// </summary>
            public string ValorActComp
            {
                get { return this["ValorActComp"] as string; }
                set { this["ValorActComp"] = value; }
            }

            public string CodEncargo
            {
                get { return (string)this["CodEncargo"]; }
                set { this["CodEncargo"] = value; }
            }

            /// <summary>
            /// The null test covers CodEncargo only. GradoEncargo and BasicoEncargo still throw
            /// when they hold DBNull.
            /// </summary>
            public bool IsCodEncargoNull()
            {
                return IsNull("CodEncargo");
            }

            public string GradoEncargo
            {
                get { return (string)this["GradoEncargo"]; }
                set { this["GradoEncargo"] = value; }
            }

            public decimal BasicoEncargo
            {
                get { return (decimal)this["BasicoEncargo"]; }
                set { this["BasicoEncargo"] = value; }
            }
        }

        /// <summary>
        /// Five columns per retroactive period of a vinculation detail: start date, end date that
        /// may be DBNull, and the Basico for that span.
        /// </summary>
        public class IncrementoRetroActivoDataTable : TypedTableBase<IncrementoRetroActivoRow>
        {
            public IncrementoRetroActivoDataTable() : base()
            {
                TableName = "IncrementoRetroActivo";
                Columns.Add("NumVinculacion", typeof(decimal));
                Columns.Add("VinculacionDet", typeof(decimal));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("FechaFin", typeof(DateTime));
                Columns.Add("Basico", typeof(decimal));
            }

            /// <summary>
            /// Indexer over Rows. It holds for every row, since each one is built by
            /// NewRowFromBuilder.
            /// </summary>
            public IncrementoRetroActivoRow this[int index]
            {
                get { return (IncrementoRetroActivoRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(IncrementoRetroActivoRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new IncrementoRetroActivoRow(builder);
            }
        }

        public class IncrementoRetroActivoRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so rows come from the table's NewRow.
            /// </summary>
            internal IncrementoRetroActivoRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this["VinculacionDet"]; }
                set { this["VinculacionDet"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            /// <summary>
            /// Check this before reading FechaFin. A period stored without an end date returns true
            /// here.
            /// </summary>
            public bool IsFechaFinNull()
            {
                return IsNull("FechaFin");
            }

            /// <summary>
            /// Basico is a plain decimal with no null test, so each period row must have it set
            /// before it is read.
            /// </summary>
            public decimal Basico
            {
                get { return (decimal)this["Basico"]; }
                set { this["Basico"] = value; }
            }
        }

        /// <summary>
        /// The name passed to the base constructor becomes the TableName. With no columns and no
        /// typed row class, rows are plain DataRows indexed by whatever columns a filler adds.
        /// </summary>
        public class CargosIncrementoDataTable : DataTable
        {
            public CargosIncrementoDataTable() : base("CargosIncremento")
            {
            }
        }

        /// <summary>
        /// Grade values over time: each Grado and FechaIni pair carries a Basico. No key is
        /// declared, so the same grade and date can appear twice.
        /// </summary>
        public class CargoValorDataTable : TypedTableBase<CargoValorRow>
        {
            public CargoValorDataTable() : base()
            {
                TableName = "CargoValor";
                Columns.Add("Grado", typeof(string));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("Basico", typeof(decimal));
            }

            public CargoValorRow this[int index]
            {
                get { return (CargoValorRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(CargoValorRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CargoValorRow(builder);
            }
        }

        /// <summary>
        /// None of the three properties has a null test. A row read back before all three columns
        /// are set throws.
        /// </summary>
        public class CargoValorRow : DataRow
        {
            internal CargoValorRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Grado
            {
                get { return (string)this["Grado"]; }
                set { this["Grado"] = value; }
            }

            /// <summary>
            /// FechaIni is a DateTime with no null test. The table has no end-date column, so each
            /// value is marked by its start date only.
            /// </summary>
            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public decimal Basico
            {
                get { return (decimal)this["Basico"]; }
                set { this["Basico"] = value; }
            }
        }

        /// <summary>
        /// Incremento_TPP and DatosGrid have the same ten columns with the same names, order and
        /// types, so their rows match column for column by name.
        /// </summary>
        public class Incremento_TPPDataTable : TypedTableBase<Incremento_TPPRow>
        {
            public Incremento_TPPDataTable() : base()
            {
                TableName = "Incremento_TPP";
                Columns.Add("CodCargo", typeof(string));
                Columns.Add("Grado", typeof(string));
                Columns.Add("NumVinculacion", typeof(decimal));
                Columns.Add("Fecha", typeof(DateTime));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("Sueldo", typeof(decimal));
                // NuevoValor and BasicoAnterior sit side by side in the row. The table stores both
                // as given and computes nothing from them.
                Columns.Add("NuevoValor", typeof(decimal));
                Columns.Add("BasicoAnterior", typeof(decimal));
                Columns.Add("ValorActComp", typeof(decimal));
                // Observacion has no null test, so it must be set, even to an empty string, before
                // its getter is called.
                Columns.Add("Observacion", typeof(string));
            }

            public Incremento_TPPRow this[int index]
            {
                get { return (Incremento_TPPRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(Incremento_TPPRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Incremento_TPPRow(builder);
            }
        }

        public class Incremento_TPPRow : DataRow
        {
            internal Incremento_TPPRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Cargo code and grade are strings. Reading either while DBNull throws
            /// InvalidCastException.
            /// </summary>
            public string CodCargo
            {
                get { return (string)this["CodCargo"]; }
                set { this["CodCargo"] = value; }
            }

            public string Grado
            {
                get { return (string)this["Grado"]; }
                set { this["Grado"] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this["Fecha"]; }
                set { this["Fecha"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            /// <summary>
            /// Sueldo is stored apart from NuevoValor and BasicoAnterior, and no column is derived
            /// from another here.
            /// </summary>
            public decimal Sueldo
            {
                get { return (decimal)this["Sueldo"]; }
                set { this["Sueldo"] = value; }
            }

            /// <summary>
            /// This is a plain decimal. For example, a row given BasicoAnterior 1000 and NuevoValor
            /// 1050 keeps both exactly, with no rounding or check in this class.
            /// </summary>
            public decimal NuevoValor
            {
                get { return (decimal)this["NuevoValor"]; }
                set { this["NuevoValor"] = value; }
            }

            public decimal BasicoAnterior
            {
                get { return (decimal)this["BasicoAnterior"]; }
                set { this["BasicoAnterior"] = value; }
            }

            /// <summary>
            /// This column is decimal here and in DatosGrid, unlike the string ValorActComp of
            /// IncrementoVinculacion.
            /// </summary>
            public decimal ValorActComp
            {
                get { return (decimal)this["ValorActComp"]; }
                set { this["ValorActComp"] = value; }
            }

            public string Observacion
            {
                get { return (string)this["Observacion"]; }
                set { this["Observacion"] = value; }
            }
        }

        /// <summary>
        /// This table has the same schema as Incremento_TPP. The typed DatosGrid property returns
        /// it by name.
        /// </summary>
        public class DatosGridDataTable : TypedTableBase<DatosGridRow>
        {
            public DatosGridDataTable() : base()
            {
                TableName = "DatosGrid";
                Columns.Add("CodCargo", typeof(string));
                Columns.Add("Grado", typeof(string));
                Columns.Add("NumVinculacion", typeof(decimal));
                Columns.Add("Fecha", typeof(DateTime));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("Sueldo", typeof(decimal));
                Columns.Add("NuevoValor", typeof(decimal));
                Columns.Add("BasicoAnterior", typeof(decimal));
                Columns.Add("ValorActComp", typeof(decimal));
                Columns.Add("Observacion", typeof(string));
            }

            /// <summary>
            /// The cast holds for every row, since NewRowFromBuilder creates them all.
            /// </summary>
            public DatosGridRow this[int index]
            {
                get { return (DatosGridRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(DatosGridRow);
            }

            /// <summary>
            /// NewRow and the load paths call this, which makes each row a DatosGridRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DatosGridRow(builder);
            }
        }

        public class DatosGridRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so rows come from the table's NewRow.
            /// </summary>
            internal DatosGridRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// This getter and all others in this row unbox without a null test. Any column left
            /// DBNull throws when read.
            /// </summary>
            public string CodCargo
            {
                get { return (string)this["CodCargo"]; }
                set { this["CodCargo"] = value; }
            }

            public string Grado
            {
                get { return (string)this["Grado"]; }
                set { this["Grado"] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this["Fecha"]; }
                set { this["Fecha"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public decimal Sueldo
            {
                get { return (decimal)this["Sueldo"]; }
                set { this["Sueldo"] = value; }
            }

            public decimal NuevoValor
            {
                get { return (decimal)this["NuevoValor"]; }
                set { this["NuevoValor"] = value; }
            }

            public decimal BasicoAnterior
            {
                get { return (decimal)this["BasicoAnterior"]; }
                set { this["BasicoAnterior"] = value; }
            }

            /// <summary>
            /// This is the decimal ValorActComp, the same type as in Incremento_TPP.
            /// </summary>
            public decimal ValorActComp
            {
                get { return (decimal)this["ValorActComp"]; }
                set { this["ValorActComp"] = value; }
            }

            public string Observacion
            {
                get { return (string)this["Observacion"]; }
                set { this["Observacion"] = value; }
            }
        }

        /// <summary>
        /// Thirteen columns for a periodic entry of a vinculation. Six of them have null tests:
        /// FechaFin, ValorTotal, ValorAcomulado and the three acto administrativo columns. The
        /// others throw on DBNull.
        /// </summary>
        public class IncrementoConceptoDataTable : TypedTableBase<IncrementoConceptoRow>
        {
            public IncrementoConceptoDataTable() : base()
            {
                TableName = "IncrementoConcepto";
                Columns.Add("NumVinculacion", typeof(decimal));
                // No primary key is declared, so two rows with the same NumVinculacion and
                // SecuenciaNovPeriodica are both accepted.
                Columns.Add("SecuenciaNovPeriodica", typeof(decimal));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("FechaFin", typeof(DateTime));
                Columns.Add("Valor", typeof(decimal));
                // Origen and Detorigen are decimal codes with no null test in the row class.
                Columns.Add("Origen", typeof(decimal));
                Columns.Add("Detorigen", typeof(decimal));
                Columns.Add("ValorTotal", typeof(decimal));
                Columns.Add("ValorAcomulado", typeof(decimal));
                Columns.Add("Estado", typeof(string));
                Columns.Add("CodActoAdministrativo", typeof(decimal));
                Columns.Add("ActoAdministrativoFecha", typeof(DateTime));
                Columns.Add("ActoAdministrativoNumero", typeof(string));
            }

            public IncrementoConceptoRow this[int index]
            {
                get { return (IncrementoConceptoRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(IncrementoConceptoRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new IncrementoConceptoRow(builder);
            }
        }

        public class IncrementoConceptoRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so rows come from the table's NewRow.
            /// </summary>
            internal IncrementoConceptoRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public decimal SecuenciaNovPeriodica
            {
                get { return (decimal)this["SecuenciaNovPeriodica"]; }
                set { this["SecuenciaNovPeriodica"] = value; }
            }

            /// <summary>
            /// FechaIni is required on read, while FechaFin has its own null test.
            /// </summary>
            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            public bool IsFechaFinNull()
            {
                return IsNull("FechaFin");
            }

            /// <summary>
            /// Valor has no null test. A row must have Valor set even when ValorTotal and
            /// ValorAcomulado stay DBNull.
            /// </summary>
            public decimal Valor
            {
                get { return (decimal)this["Valor"]; }
                set { this["Valor"] = value; }
            }

            public decimal Origen
            {
                get { return (decimal)this["Origen"]; }
                set { this["Origen"] = value; }
            }

            public decimal Detorigen
            {
                get { return (decimal)this["Detorigen"]; }
                set { this["Detorigen"] = value; }
            }

            public decimal ValorTotal
            {
                get { return (decimal)this["ValorTotal"]; }
                set { this["ValorTotal"] = value; }
            }

            /// <summary>
            /// ValorTotal and ValorAcomulado each have their own null test. For example, a row with
            /// Valor 200 set and ValorTotal never assigned returns true here, and reading
            /// ValorTotal would throw.
            /// </summary>
            public bool IsValorTotalNull()
            {
                return IsNull("ValorTotal");
            }

            public decimal ValorAcomulado
            {
                get { return (decimal)this["ValorAcomulado"]; }
                set { this["ValorAcomulado"] = value; }
            }

            public bool IsValorAcomuladoNull()
            {
                return IsNull("ValorAcomulado");
            }

            /// <summary>
            /// Estado is a string with no null test, so reading it while DBNull throws.
            /// </summary>
            public string Estado
            {
                get { return (string)this["Estado"]; }
                set { this["Estado"] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this["CodActoAdministrativo"]; }
                set { this["CodActoAdministrativo"] = value; }
            }

            /// <summary>
            /// Each of the three acto administrativo columns has its own test. Nothing ties them
            /// together, so one can hold a value while the others stay DBNull.
            /// </summary>
            public bool IsCodActoAdministrativoNull()
            {
                return IsNull("CodActoAdministrativo");
            }

            public DateTime ActoAdministrativoFecha
            {
                get { return (DateTime)this["ActoAdministrativoFecha"]; }
                set { this["ActoAdministrativoFecha"] = value; }
            }

            public bool IsActoAdministrativoFechaNull()
            {
                return IsNull("ActoAdministrativoFecha");
            }

            public string ActoAdministrativoNumero
            {
                get { return (string)this["ActoAdministrativoNumero"]; }
                set { this["ActoAdministrativoNumero"] = value; }
            }

            public bool IsActoAdministrativoNumeroNull()
            {
                return IsNull("ActoAdministrativoNumero");
            }
        }

        /// <summary>
        /// Like CargosIncremento, this is a named table with no columns, reachable only through
        /// Tables["Datos"].
        /// </summary>
        public class DatosDataTable : DataTable
        {
            public DatosDataTable() : base("Datos")
            {
            }
        }
    }
}
