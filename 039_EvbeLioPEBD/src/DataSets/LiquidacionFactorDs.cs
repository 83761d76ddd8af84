/*
 * Groups six named tables, none of which declares columns, so any column a property reads must be
 * added to the table after construction. Only FormulaPrestacion_TPERow and
 * LiquidacionFactor_TPERow expose properties, and these are read-only. They go through Convert
 * rather than direct casts, so they accept any compatible stored type, at the cost of
 * culture-dependent parsing when the stored value is a string. FormulaPrestacion_TPE derives from
 * TypedTableBase and can be enumerated as typed rows; the other five are plain DataTable
 * subclasses.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de LiquidacionFactorBD, LiquidacionFactorDetalleBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class LiquidacionFactorDs : DataSet
    {
        public LiquidacionFactorDs()
        {
            // The order of the Tables.Add calls sets each table's index, from
            // FormulaPrestacion_TPE at 0 to VinculacionDet at 5. All six names must differ, or
            // Tables.Add throws DuplicateNameException.
            DataSetName = "LiquidacionFactorDs";
            Tables.Add(new FormulaPrestacion_TPEDataTable());
            Tables.Add(new InformacionEmpleadoDataTable());
            Tables.Add(new LiquidacionBaseDataTable());
            Tables.Add(new LiquidacionFactorDetalle_TPEDataTable());
            Tables.Add(new LiquidacionFactor_TPEDataTable());
            Tables.Add(new VinculacionDetDataTable());
        }

        /// <summary>
        /// This table has the same name as the one in FormulaPrestacionDs but is a different nested
        /// class, so the two row types are not interchangeable. Each sits in its own DataSet, so
        /// the shared name causes no clash.
        /// </summary>
        public class FormulaPrestacion_TPEDataTable : TypedTableBase<FormulaPrestacion_TPERow>
        {
            public FormulaPrestacion_TPEDataTable()
            {
                // TypedTableBase's constructor takes no name, so the table is named here.
                TableName = "FormulaPrestacion_TPE";
            }

            protected override Type GetRowType()
            {
                return typeof(FormulaPrestacion_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FormulaPrestacion_TPERow(builder);
            }
        }

        public class FormulaPrestacion_TPERow : DataRow
        {
            internal FormulaPrestacion_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CodFactor
            {
                // Convert.ToString turns a DBNull cell into String.Empty rather than throwing, so
                // an absent value reads as empty text and cannot be told apart from a stored empty
                // string.
                get { return Convert.ToString(this["CodFactor"]); }
            }

            public string Formula
            {
                get { return Convert.ToString(this["Formula"]); }
            }

            public decimal Prioridad
            {
                // Convert.ToDecimal accepts any numeric type or numeric string: an int 3 gives 3m,
                // and "2.5" gives 2.5m under a culture whose decimal separator is a dot. A DBNull
                // cell throws InvalidCastException.
                get { return Convert.ToDecimal(this["Prioridad"]); }
            }

            public decimal PrioridadDescuento
            {
                // Unlike the string getters above, this throws on DBNull, so test
                // IsPrioridadDescuentoNull first.
                get { return Convert.ToDecimal(this["PrioridadDescuento"]); }
            }

            public bool IsPrioridadDescuentoNull()
            {
                return IsNull("PrioridadDescuento");
            }
        }

        public class InformacionEmpleadoDataTable : DataTable
        {
            /// <summary>
            /// Declares no columns, and its row class has no properties, so its rows are read only
            /// through the DataRow indexer.
            /// </summary>
            public InformacionEmpleadoDataTable() : base("InformacionEmpleado")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(InformacionEmpleadoRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new InformacionEmpleadoRow(builder);
            }
        }

        public class InformacionEmpleadoRow : DataRow
        {
            internal InformacionEmpleadoRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class LiquidacionBaseDataTable : DataTable
        {
            /// <summary>
            /// Same pattern: no declared columns and an empty row class.
            /// </summary>
            public LiquidacionBaseDataTable() : base("LiquidacionBase")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(LiquidacionBaseRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LiquidacionBaseRow(builder);
            }
        }

        public class LiquidacionBaseRow : DataRow
        {
            internal LiquidacionBaseRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class LiquidacionFactorDetalle_TPEDataTable : DataTable
        {
            /// <summary>
            /// Same pattern: its rows exist as LiquidacionFactorDetalle_TPERow only so that they
            /// can be cast to that type.
            /// </summary>
            public LiquidacionFactorDetalle_TPEDataTable() : base("LiquidacionFactorDetalle_TPE")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(LiquidacionFactorDetalle_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LiquidacionFactorDetalle_TPERow(builder);
            }
        }

        public class LiquidacionFactorDetalle_TPERow : DataRow
        {
            internal LiquidacionFactorDetalle_TPERow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class LiquidacionFactor_TPEDataTable : DataTable
        {
            /// <summary>
            /// No columns are declared here, yet LiquidacionFactor_TPERow reads four, so those
            /// columns must be added before the getters are used.
            /// </summary>
            public LiquidacionFactor_TPEDataTable() : base("LiquidacionFactor_TPE")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(LiquidacionFactor_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LiquidacionFactor_TPERow(builder);
            }
        }

        public class LiquidacionFactor_TPERow : DataRow
        {
            internal LiquidacionFactor_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodPrestacionEconomica
            {
                // Throws ArgumentException if the column was never added to the table, and
                // InvalidCastException on DBNull.
                get { return Convert.ToDecimal(this["CodPrestacionEconomica"]); }
            }

            public decimal CodMetodoCalculo
            {
                get { return Convert.ToDecimal(this["CodMetodoCalculo"]); }
            }

            public DateTime FechaIni
            {
                // Convert.ToDateTime returns a stored DateTime unchanged but parses a string with
                // the current culture, so the day and month order of a text date depends on that
                // culture.
                get { return Convert.ToDateTime(this["FechaIni"]); }
            }

            public DateTime FechaFin
            {
                get { return Convert.ToDateTime(this["FechaFin"]); }
            }
        }

        public class VinculacionDetDataTable : DataTable
        {
            /// <summary>
            /// Like the other column-less tables here, it holds only columns added after
            /// construction.
            /// </summary>
            public VinculacionDetDataTable() : base("VinculacionDet")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(VinculacionDetRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VinculacionDetRow(builder);
            }
        }

        public class VinculacionDetRow : DataRow
        {
            internal VinculacionDetRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}
