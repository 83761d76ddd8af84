/*
 * Holds beneficiary data in two tables. BeneficiarioPrestacion_TPE links a beneficiary code and a
 * benefit code to an optional family reference and a percentage. BeneficiariosPrestacion is a
 * one-column list of family references. The first derives from DataTable and the second from
 * TypedTableBase, so only the second can be enumerated directly as typed rows with foreach or
 * LINQ. Both still produce their own row classes through NewRowFromBuilder.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de GestionarPrestacionBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class GestionarPrestacionDs : DataSet
    {
        public GestionarPrestacionDs()
        {
            DataSetName = "GestionarPrestacionDs";
            Tables.Add(new BeneficiarioPrestacion_TPEDataTable());
            Tables.Add(new BeneficiariosPrestacionDataTable());
        }

        public class BeneficiarioPrestacion_TPEDataTable : DataTable
        {
            public BeneficiarioPrestacion_TPEDataTable() : base("BeneficiarioPrestacion_TPE")
            {
                Columns.Add("CodBeneficiarioPrestacion", typeof(decimal));
                Columns.Add("CodPrestacionEconomica", typeof(decimal));
                Columns.Add("FamiliarConsecutivoRef", typeof(decimal));
                // Porcentaje is decimal, so a value such as 33.33 keeps its exact digits instead
                // of a binary approximation.
                Columns.Add("Porcentaje", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(BeneficiarioPrestacion_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new BeneficiarioPrestacion_TPERow(builder);
            }
        }

        public class BeneficiarioPrestacion_TPERow : DataRow
        {
            internal BeneficiarioPrestacion_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodBeneficiarioPrestacion
            {
                get { return (decimal)this["CodBeneficiarioPrestacion"]; }
                set { this["CodBeneficiarioPrestacion"] = value; }
            }

            public decimal CodPrestacionEconomica
            {
                get { return (decimal)this["CodPrestacionEconomica"]; }
                set { this["CodPrestacionEconomica"] = value; }
            }

            public decimal FamiliarConsecutivoRef
            {
                get { return (decimal)this["FamiliarConsecutivoRef"]; }
                set { this["FamiliarConsecutivoRef"] = value; }
            }

            /// <summary>
            /// FamiliarConsecutivoRef can be empty in this table. Call this first, because the
            /// getter's cast throws InvalidCastException on DBNull.
            /// </summary>
            public bool IsFamiliarConsecutivoRefNull()
            {
                return IsNull("FamiliarConsecutivoRef");
            }

            public decimal Porcentaje
            {
                get { return (decimal)this["Porcentaje"]; }
                set { this["Porcentaje"] = value; }
            }
        }

        /// <summary>
        /// TypedTableBase makes the table enumerable as BeneficiariosPrestacionRow. The cast it
        /// applies to each row succeeds only because NewRowFromBuilder below builds that exact
        /// type.
        /// </summary>
        public class BeneficiariosPrestacionDataTable : TypedTableBase<BeneficiariosPrestacionRow>
        {
            public BeneficiariosPrestacionDataTable()
            {
                // TypedTableBase's constructor takes no name, so TableName is assigned here. This
                // happens before the GestionarPrestacionDs constructor adds the table, which is
                // when duplicate names are rejected.
                TableName = "BeneficiariosPrestacion";
                Columns.Add("FamiliarConsecutivoRef", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(BeneficiariosPrestacionRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new BeneficiariosPrestacionRow(builder);
            }
        }

        public class BeneficiariosPrestacionRow : DataRow
        {
            internal BeneficiariosPrestacionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal FamiliarConsecutivoRef
            {
                // Unlike BeneficiarioPrestacion_TPERow, this row offers no null check for the
                // column, so a DBNull cell makes the getter throw.
                get { return (decimal)this["FamiliarConsecutivoRef"]; }
                set { this["FamiliarConsecutivoRef"] = value; }
            }
        }
    }
}
