/*
 * Defines a DataSet with one typed table, ContratoG_TBS, of thirteen columns: decimal codes, text
 * fields, two DateTime dates, three double amounts and the decimal ContratoInicial. The
 * constructor adds the table, and the table fixes the columns and their CLR types. Its overrides
 * make every row it creates a ContratoG_TBSRow, whose properties read and write those columns by
 * name. Four Is...Null methods let a caller test ValorContrato, ValorEjecutado, Saldo and
 * ContratoInicial for DBNull before reading them.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ContratoBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen ContratoPrc y ContratoUC.
    /// </summary>
    public class ContratoDs : DataSet
    {
        public ContratoDs()
        {
            // DataSetName is also the root element name when the set is written to or read from
            // XML.
            DataSetName = "ContratoDs";
            Tables.Add(new ContratoG_TBSDataTable());
        }

        public class ContratoG_TBSDataTable : TypedTableBase<ContratoG_TBSRow>
        {
            public ContratoG_TBSDataTable() : base()
            {
                // These column names must match the names the properties and Is...Null methods
                // index by, because every access goes through the string indexer. A renamed column
                // makes those accessors throw.
                TableName = "ContratoG_TBS";
                Columns.Add("CodContrato", typeof(decimal));
                Columns.Add("CodTercero", typeof(decimal));
                Columns.Add("Tercero", typeof(string));
                Columns.Add("TipoNovedad", typeof(string));
                Columns.Add("EstadoContractual", typeof(string));
                Columns.Add("NumeroContrato", typeof(string));
                Columns.Add("FechaInicial", typeof(DateTime));
                Columns.Add("FechaFinal", typeof(DateTime));
                Columns.Add("CodNivel", typeof(decimal));
                // The three amounts are typed double while the codes are decimal. Saldo is a
                // stored column of its own, and nothing here computes it from ValorContrato and
                // ValorEjecutado.
                Columns.Add("ValorContrato", typeof(double));
                Columns.Add("ValorEjecutado", typeof(double));
                Columns.Add("Saldo", typeof(double));
                Columns.Add("ContratoInicial", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(ContratoG_TBSRow);
            }

            /// <summary>
            /// NewRow and loading call this method, and returning the subclass is what lets
            /// TypedTableBase enumerate rows as ContratoG_TBSRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ContratoG_TBSRow(builder);
            }
        }

        public class ContratoG_TBSRow : DataRow
        {
            internal ContratoG_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each typed getter unboxes the stored object, so it throws InvalidCastException when
            /// the column holds DBNull. Only four columns have an Is...Null check.
            /// </summary>
            public decimal CodContrato
            {
                get { return (decimal)this["CodContrato"]; }
                set { this["CodContrato"] = value; }
            }

            public decimal CodTercero
            {
                get { return (decimal)this["CodTercero"]; }
                set { this["CodTercero"] = value; }
            }

            public string Tercero
            {
                get { return (string)this["Tercero"]; }
                set { this["Tercero"] = value; }
            }

            public string TipoNovedad
            {
                get { return (string)this["TipoNovedad"]; }
                set { this["TipoNovedad"] = value; }
            }

            public string EstadoContractual
            {
                get { return (string)this["EstadoContractual"]; }
                set { this["EstadoContractual"] = value; }
            }

            public string NumeroContrato
            {
                get { return (string)this["NumeroContrato"]; }
                set { this["NumeroContrato"] = value; }
            }

            public DateTime FechaInicial
            {
                get { return (DateTime)this["FechaInicial"]; }
                set { this["FechaInicial"] = value; }
            }

            public DateTime FechaFinal
            {
                get { return (DateTime)this["FechaFinal"]; }
                set { this["FechaFinal"] = value; }
            }

            public decimal CodNivel
            {
                get { return (decimal)this["CodNivel"]; }
                set { this["CodNivel"] = value; }
            }

            public double ValorContrato
            {
                get { return (double)this["ValorContrato"]; }
                set { this["ValorContrato"] = value; }
            }

            public double ValorEjecutado
            {
                get { return (double)this["ValorEjecutado"]; }
                set { this["ValorEjecutado"] = value; }
            }

            public double Saldo
            {
                get { return (double)this["Saldo"]; }
                set { this["Saldo"] = value; }
            }

            public decimal ContratoInicial
            {
                get { return (decimal)this["ContratoInicial"]; }
                set { this["ContratoInicial"] = value; }
            }

            /// <summary>
            /// Returns true when ValorContrato holds DBNull, which is the case on a new row whose
            /// amount was never set. Check it before reading the property.
            /// </summary>
            public bool IsValorContratoNull()
            {
                return IsNull("ValorContrato");
            }

            public bool IsValorEjecutadoNull()
            {
                return IsNull("ValorEjecutado");
            }

            public bool IsSaldoNull()
            {
                return IsNull("Saldo");
            }

            /// <summary>
            /// ContratoInicial is a decimal column that can hold DBNull, and this check guards its
            /// getter in the same way.
            /// </summary>
            public bool IsContratoInicialNull()
            {
                return IsNull("ContratoInicial");
            }
        }
    }
}
