/*
 * Declares two named tables, Filtro and LiquidacionPrestacion_TPE. Neither declares columns, and
 * neither row class exposes typed properties. Each table still overrides its row factory, so its
 * rows are FiltroRow or LiquidacionPrestacion_TPERow objects. Values are read through the DataRow
 * string indexer on columns added after construction.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de LiquidacionPrestacionBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class LiquidacionPrestacionDs : DataSet
    {
        public LiquidacionPrestacionDs()
        {
            DataSetName = "LiquidacionPrestacionDs";
            // Filtro is added first, so Tables[0] is Filtro and Tables[1] is
            // LiquidacionPrestacion_TPE.
            Tables.Add(new FiltroDataTable());
            Tables.Add(new LiquidacionPrestacion_TPEDataTable());
        }

        public class FiltroDataTable : DataTable
        {
            public FiltroDataTable() : base("Filtro")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(FiltroRow);
            }

            /// <summary>
            /// Because of this override, casting a row of this table to FiltroRow succeeds, while a
            /// row from any other table fails that cast.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FiltroRow(builder);
            }
        }

        public class FiltroRow : DataRow
        {
            internal FiltroRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class LiquidacionPrestacion_TPEDataTable : DataTable
        {
            /// <summary>
            /// Its name must not match Filtro's, or adding it to the set throws
            /// DuplicateNameException.
            /// </summary>
            public LiquidacionPrestacion_TPEDataTable() : base("LiquidacionPrestacion_TPE")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(LiquidacionPrestacion_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LiquidacionPrestacion_TPERow(builder);
            }
        }

        public class LiquidacionPrestacion_TPERow : DataRow
        {
            internal LiquidacionPrestacion_TPERow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}
