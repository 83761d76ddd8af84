/*
 * Defines the FormulaPrestacion_TPE table with nine typed columns. They hold CodFactor, three
 * decimal type codes, the Formula and FormulaFuente texts, Observaciones, and the two priorities
 * Prioridad and PrioridadDescuento. The table is bound to FormulaPrestacion_TPERow, so each row it
 * creates exposes those columns as read-write properties. Only Observaciones and
 * PrioridadDescuento come with null checks; every other getter assumes its cell is filled.
 * LiquidacionFactorDs declares its own read-only row type over a table with the same name.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de FormulaPrestacionBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class FormulaPrestacionDs : DataSet
    {
        public FormulaPrestacionDs()
        {
            DataSetName = "FormulaPrestacionDs";
            Tables.Add(new FormulaPrestacion_TPEDataTable());
        }

        public class FormulaPrestacion_TPEDataTable : DataTable
        {
            /// <summary>
            /// The base constructor sets TableName, which must stay equal to the name callers pass
            /// to Tables[...].
            /// </summary>
            public FormulaPrestacion_TPEDataTable() : base("FormulaPrestacion_TPE")
            {
                Columns.Add("CodFactor", typeof(string));
                Columns.Add("CodTipoFuncionario", typeof(decimal));
                Columns.Add("CodTipoPrestacion", typeof(decimal));
                Columns.Add("CodTipoPromedio", typeof(decimal));
                // Formula and FormulaFuente are plain strings here; nothing in this table parses
                // or checks them.
                Columns.Add("Formula", typeof(string));
                Columns.Add("FormulaFuente", typeof(string));
                Columns.Add("Observaciones", typeof(string));
                Columns.Add("Prioridad", typeof(decimal));
                Columns.Add("PrioridadDescuento", typeof(decimal));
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
                // The direct cast throws InvalidCastException on DBNull rather than returning null
                // or an empty string.
                get { return (string)this["CodFactor"]; }
                set { this["CodFactor"] = value; }
            }

            public decimal CodTipoFuncionario
            {
                get { return (decimal)this["CodTipoFuncionario"]; }
                set { this["CodTipoFuncionario"] = value; }
            }

            public decimal CodTipoPrestacion
            {
                get { return (decimal)this["CodTipoPrestacion"]; }
                set { this["CodTipoPrestacion"] = value; }
            }

            public decimal CodTipoPromedio
            {
                get { return (decimal)this["CodTipoPromedio"]; }
                set { this["CodTipoPromedio"] = value; }
            }

            public string Formula
            {
                get { return (string)this["Formula"]; }
                set { this["Formula"] = value; }
            }

            public string FormulaFuente
            {
                get { return (string)this["FormulaFuente"]; }
                set { this["FormulaFuente"] = value; }
            }

            public string Observaciones
            {
                get { return (string)this["Observaciones"]; }
                set { this["Observaciones"] = value; }
            }

            /// <summary>
            /// Call this before reading Observaciones, because that getter's string cast throws on
            /// DBNull.
            /// </summary>
            public bool IsObservacionesNull()
            {
                return IsNull("Observaciones");
            }

            public decimal Prioridad
            {
                // Prioridad has no null check, so a DBNull cell makes this getter throw.
                get { return (decimal)this["Prioridad"]; }
                set { this["Prioridad"] = value; }
            }

            public decimal PrioridadDescuento
            {
                // When IsPrioridadDescuentoNull is true this cast throws InvalidCastException, so
                // branch on the check first.
                get { return (decimal)this["PrioridadDescuento"]; }
                set { this["PrioridadDescuento"] = value; }
            }

            public bool IsPrioridadDescuentoNull()
            {
                return IsNull("PrioridadDescuento");
            }
        }
    }
}
