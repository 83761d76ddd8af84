/*
 * Builds by hand a typed DataSet with three tables that callers fill and read by name. The
 * constructor adds Pensionado_TPP, AumentoMesada_tpp and VinculacionDet_TPP in that order, so they
 * sit at Tables[0], Tables[1] and Tables[2]. Pensionado_TPP declares seventeen columns up front
 * and exposes each one through a strongly typed row property. The other two tables start with no
 * columns, so whatever fills them supplies the schema. Readers reach Pensionado_TPP rows through
 * its indexer, which depends on the table creating its own row class.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de PensionadoBD, en su forma más simple: Pensionado_TPP con las columnas que leen sus llamadores, y AumentoMesada_tpp y VinculacionDet_TPP, que se llenan desde sus consultas.
    /// </summary>
    public class PensionadoDS : DataSet
    {
        public PensionadoDS()
        {
            // DataSetName becomes the root element name when the set is written or read as XML; it
            // plays no part in finding tables.
            DataSetName = "PensionadoDS";
            Tables.Add(new Pensionado_TPPDataTable());
            Tables.Add(new AumentoMesada_tppDataTable());
            Tables.Add(new VinculacionDet_TPPDataTable());
        }

        /// <summary>
        /// Deriving from TypedTableBase makes the table enumerable as Pensionado_TPPRow, so LINQ
        /// over it yields typed rows without a Cast call.
        /// </summary>
        public class Pensionado_TPPDataTable : TypedTableBase<Pensionado_TPPRow>
        {
            // the row count, as typed tables give it (055 PensionadoUC asks dtPensionado.Count)
            public int Count { get { return Rows.Count; } }

            /// <summary>
            /// These column names must match the names used by the row properties below and by any
            /// fill aimed at this table. Under the default schema handling, a fill column with a
            /// different name is added as a new column and the typed property stays empty.
            /// </summary>
            public Pensionado_TPPDataTable() : base()
            {
                TableName = "Pensionado_TPP";
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("NumVinculacion", typeof(decimal));
                Columns.Add("CodPensionTipo", typeof(decimal));
                Columns.Add("CodPensionadoTipo", typeof(decimal));
                // EsCompartida and Porcentaje are held as text, not numbers, so any arithmetic on
                // them needs a parse first.
                Columns.Add("EsCompartida", typeof(string));
                Columns.Add("Porcentaje", typeof(string));
                Columns.Add("ValorInicial", typeof(decimal));
                Columns.Add("ValorActual", typeof(decimal));
                Columns.Add("FechaStatus", typeof(DateTime));
                Columns.Add("Resolucion", typeof(string));
                Columns.Add("FechaEfectividad", typeof(DateTime));
                Columns.Add("CodCausante", typeof(decimal));
                Columns.Add("CodActoAdministrativo", typeof(decimal));
                Columns.Add("FechaActoAdministrativo", typeof(DateTime));
                Columns.Add("NumActoAdministrativo", typeof(string));
                Columns.Add("ValorMesadaInicial", typeof(decimal));
                Columns.Add("FechaIniNov", typeof(DateTime));
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder creates every row of this table as
            /// Pensionado_TPPRow. An index outside 0 to Count-1 throws from Rows.
            /// </summary>
            public Pensionado_TPPRow this[int index]
            {
                get { return (Pensionado_TPPRow)Rows[index]; }
            }

            /// <summary>
            /// GetRowType and NewRowFromBuilder together tell DataTable which row class to build,
            /// both for NewRow and for rows added by a fill or load.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Pensionado_TPPRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Pensionado_TPPRow(builder);
            }
        }

        /// <summary>
        /// The constructor is internal, so rows come only from the table, through NewRow or a fill,
        /// and never from outside code.
        /// </summary>
        public class Pensionado_TPPRow : DataRow
        {
            internal Pensionado_TPPRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter casts the stored object straight to its type. A DBNull value makes that
            /// cast throw InvalidCastException, so callers check the matching IsXNull method first
            /// where one exists.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                // Setters take only the declared type. No SetXNull method exists, so a null is
                // stored by assigning DBNull.Value through the row indexer.
                set { this["CodEmpleado"] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public decimal CodPensionTipo
            {
                get { return (decimal)this["CodPensionTipo"]; }
                set { this["CodPensionTipo"] = value; }
            }

            public decimal CodPensionadoTipo
            {
                get { return (decimal)this["CodPensionadoTipo"]; }
                set { this["CodPensionadoTipo"] = value; }
            }

            public string EsCompartida
            {
                get { return (string)this["EsCompartida"]; }
                set { this["EsCompartida"] = value; }
            }

            public string Porcentaje
            {
                get { return (string)this["Porcentaje"]; }
                set { this["Porcentaje"] = value; }
            }

            /// <summary>
            /// From Porcentaje on, each column has an IsXNull check that wraps DataRow.IsNull by
            /// column name. CodEmpleado, NumVinculacion, CodPensionTipo, CodPensionadoTipo and
            /// EsCompartida have none, so reading one of them on a row where it is DBNull throws.
            /// </summary>
            public bool IsPorcentajeNull()
            {
                return IsNull("Porcentaje");
            }

            public decimal ValorInicial
            {
                get { return (decimal)this["ValorInicial"]; }
                set { this["ValorInicial"] = value; }
            }

            public bool IsValorInicialNull()
            {
                return IsNull("ValorInicial");
            }

            public decimal ValorActual
            {
                get { return (decimal)this["ValorActual"]; }
                set { this["ValorActual"] = value; }
            }

            public bool IsValorActualNull()
            {
                return IsNull("ValorActual");
            }

            public DateTime FechaStatus
            {
                get { return (DateTime)this["FechaStatus"]; }
                set { this["FechaStatus"] = value; }
            }

            public bool IsFechaStatusNull()
            {
                return IsNull("FechaStatus");
            }

            public string Resolucion
            {
                get { return (string)this["Resolucion"]; }
                set { this["Resolucion"] = value; }
            }

            public bool IsResolucionNull()
            {
                return IsNull("Resolucion");
            }

            public DateTime FechaEfectividad
            {
                get { return (DateTime)this["FechaEfectividad"]; }
                set { this["FechaEfectividad"] = value; }
            }

            public bool IsFechaEfectividadNull()
            {
                return IsNull("FechaEfectividad");
            }

            public decimal CodCausante
            {
                get { return (decimal)this["CodCausante"]; }
                set { this["CodCausante"] = value; }
            }

            public bool IsCodCausanteNull()
            {
                return IsNull("CodCausante");
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this["CodActoAdministrativo"]; }
                set { this["CodActoAdministrativo"] = value; }
            }

            public bool IsCodActoAdministrativoNull()
            {
                return IsNull("CodActoAdministrativo");
            }

            public DateTime FechaActoAdministrativo
            {
                get { return (DateTime)this["FechaActoAdministrativo"]; }
                set { this["FechaActoAdministrativo"] = value; }
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return IsNull("FechaActoAdministrativo");
            }

            public string NumActoAdministrativo
            {
                get { return (string)this["NumActoAdministrativo"]; }
                set { this["NumActoAdministrativo"] = value; }
            }

            public bool IsNumActoAdministrativoNull()
            {
                return IsNull("NumActoAdministrativo");
            }

            public decimal ValorMesadaInicial
            {
                get { return (decimal)this["ValorMesadaInicial"]; }
                set { this["ValorMesadaInicial"] = value; }
            }

            public bool IsValorMesadaInicialNull()
            {
                return IsNull("ValorMesadaInicial");
            }

            public DateTime FechaIniNov
            {
                get { return (DateTime)this["FechaIniNov"]; }
                set { this["FechaIniNov"] = value; }
            }

            public bool IsFechaIniNovNull()
            {
                return IsNull("FechaIniNov");
            }
        }

        /// <summary>
        /// Only the table name is fixed here. A fill that targets this name defines the columns,
        /// and rows are read through the untyped indexer.
        /// </summary>
        public class AumentoMesada_tppDataTable : DataTable
        {
            public AumentoMesada_tppDataTable() : base("AumentoMesada_tpp")
            {
            }
        }

        public class VinculacionDet_TPPDataTable : DataTable
        {
            public VinculacionDet_TPPDataTable() : base("VinculacionDet_TPP")
            {
            }
        }
    }
}
