/*
 * Declares a serializable DataSet with one typed table, Docente_TPP, which has eleven columns and
 * a typed row class. The constructor creates the table, keeps it in a field and adds it to Tables,
 * so the Docente_TPP property and Tables["Docente_TPP"] give the same instance. The table
 * overrides CreateInstance, GetRowType and NewRowFromBuilder so that clones and new or loaded rows
 * keep the typed classes. A serialization constructor lets the runtime rebuild the table from
 * serialized data. Row properties cast cells by column name, so a DBNull cell must be tested with
 * its Is...Null method first.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado DocenteDs en su forma mas simple: la tabla Docente_TPP que DocenteBD carga, con sus columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class DocenteDs : DataSet
    {
        /// <summary>
        /// Set in the constructor to the same instance that is added to Tables.
        /// </summary>
        private Docente_TPPDataTable tablaDocente_TPP;

        public DocenteDs()
        {
            this.DataSetName = "DocenteDs";
            this.tablaDocente_TPP = new Docente_TPPDataTable();
            this.Tables.Add(this.tablaDocente_TPP);
        }

        /// <summary>
        /// Returns the field, not a lookup in Tables, so a table removed from Tables is still
        /// returned here in its detached state.
        /// </summary>
        public Docente_TPPDataTable Docente_TPP
        {
            get { return this.tablaDocente_TPP; }
        }

        [Serializable]
        public partial class Docente_TPPDataTable : TypedTableBase<Docente_TPPRow>
        {
            /// <summary>
            /// All eleven columns are added with default settings, so each one allows DBNull.
            /// NumVinculacion is the only column without an Is...Null helper on the row.
            /// </summary>
            public Docente_TPPDataTable()
            {
                this.TableName = "Docente_TPP";
                this.Columns.Add("NumVinculacion", typeof(decimal));
                this.Columns.Add("CesantiasPagadas", typeof(decimal));
                this.Columns.Add("ConPasivo", typeof(string));
                this.Columns.Add("RegimenPensiones", typeof(decimal));
                this.Columns.Add("CodRegimenPension", typeof(decimal));
                this.Columns.Add("CodRegimenCesantia", typeof(decimal));
                this.Columns.Add("CodSituadoFiscal", typeof(decimal));
                this.Columns.Add("CodRegimenCesantiasFG", typeof(string));
                this.Columns.Add("CodNormaVinculacion", typeof(string));
                this.Columns.Add("CodVinculacionTipo", typeof(string));
                this.Columns.Add("ConPasivoFMG", typeof(string));
            }

            /// <summary>
            /// The runtime calls this when deserializing. The base constructor restores the columns
            /// and rows from info instead of running the default constructor above.
            /// </summary>
            protected Docente_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// DataTable uses this when cloning or copying, so Clone() and Copy() return a
            /// Docente_TPPDataTable rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Docente_TPPDataTable();
            }

            protected override Type GetRowType()
            {
                return typeof(Docente_TPPRow);
            }

            /// <summary>
            /// Every row of this table is created here, which keeps all of them as Docente_TPPRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Docente_TPPRow(builder);
            }
        }

        public partial class Docente_TPPRow : DataRow
        {
            /// <summary>
            /// Internal, so rows come only from the table's NewRowFromBuilder.
            /// </summary>
            internal Docente_TPPRow(DataRowBuilder rb) : base(rb)
            {
            }

            /// <summary>
            /// Each property reads or writes the cell by column name and casts it to the column's
            /// type. NumVinculacion has no helper below, so a DBNull value there makes its getter
            /// throw InvalidCastException.
            /// </summary>
            public decimal NumVinculacion { get { return (decimal)this["NumVinculacion"]; } set { this["NumVinculacion"] = value; } }
            public decimal CesantiasPagadas { get { return (decimal)this["CesantiasPagadas"]; } set { this["CesantiasPagadas"] = value; } }
            /// <summary>
            /// ConPasivo and ConPasivoFMG are string columns, so their getters return the loaded
            /// text as it is.
            /// </summary>
            public string ConPasivo { get { return (string)this["ConPasivo"]; } set { this["ConPasivo"] = value; } }
            public decimal RegimenPensiones { get { return (decimal)this["RegimenPensiones"]; } set { this["RegimenPensiones"] = value; } }
            public decimal CodRegimenPension { get { return (decimal)this["CodRegimenPension"]; } set { this["CodRegimenPension"] = value; } }
            public decimal CodRegimenCesantia { get { return (decimal)this["CodRegimenCesantia"]; } set { this["CodRegimenCesantia"] = value; } }
            public decimal CodSituadoFiscal { get { return (decimal)this["CodSituadoFiscal"]; } set { this["CodSituadoFiscal"] = value; } }
            public string CodRegimenCesantiasFG { get { return (string)this["CodRegimenCesantiasFG"]; } set { this["CodRegimenCesantiasFG"] = value; } }
            public string CodNormaVinculacion { get { return (string)this["CodNormaVinculacion"]; } set { this["CodNormaVinculacion"] = value; } }
            public string CodVinculacionTipo { get { return (string)this["CodVinculacionTipo"]; } set { this["CodVinculacionTipo"] = value; } }
            public string ConPasivoFMG { get { return (string)this["ConPasivoFMG"]; } set { this["ConPasivoFMG"] = value; } }

            /// <summary>
            /// Each helper wraps DataRow.IsNull on the same column name. For example, a row loaded
            /// with CesantiasPagadas as DBNull returns true here, and reading CesantiasPagadas
            /// would throw.
            /// </summary>
            public bool IsCesantiasPagadasNull() { return this.IsNull("CesantiasPagadas"); }
            public bool IsConPasivoNull() { return this.IsNull("ConPasivo"); }
            public bool IsRegimenPensionesNull() { return this.IsNull("RegimenPensiones"); }
            public bool IsCodRegimenPensionNull() { return this.IsNull("CodRegimenPension"); }
            public bool IsCodRegimenCesantiaNull() { return this.IsNull("CodRegimenCesantia"); }
            public bool IsCodSituadoFiscalNull() { return this.IsNull("CodSituadoFiscal"); }
            public bool IsCodRegimenCesantiasFGNull() { return this.IsNull("CodRegimenCesantiasFG"); }
            public bool IsCodNormaVinculacionNull() { return this.IsNull("CodNormaVinculacion"); }
            public bool IsCodVinculacionTipoNull() { return this.IsNull("CodVinculacionTipo"); }
            public bool IsConPasivoFMGNull() { return this.IsNull("ConPasivoFMG"); }
        }
    }
}
