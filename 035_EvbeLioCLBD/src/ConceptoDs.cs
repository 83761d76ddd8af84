/*
 * Holds one table, Concepto_TCL, in a typed DataSet, with twenty-five columns. Four of them,
 * PrioridadDescuento, CodTercero, CodFondoTipo and CodTerceroIntervencion, are decimal, and the
 * other twenty-one are strings. The DataSet constructor creates the table and registers it; the
 * table constructor creates the columns and keeps each in a field; a Concepto_TCLRow caches its
 * table and reads and writes cells through those fields. New rows start with every cell DBNull, so
 * callers test IsXNull before a getter and use SetXNull to clear a cell. The constructor declares
 * no key, so two rows may share a CodConcepto.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ConceptoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ConceptoDs : DataSet
    {
        /// <summary>
        /// The DataSet's only table, created in the constructor and returned by the Concepto_TCL
        /// property.
        /// </summary>
        private Concepto_TCLDataTable tablaConcepto_TCL;

        /// <summary>
        /// Names the DataSet, then creates the table and adds it, which makes it Tables[0] and
        /// reachable as Tables["Concepto_TCL"] as well as through the property.
        /// </summary>
        public ConceptoDs()
        {
            this.DataSetName = "ConceptoDs";
            this.tablaConcepto_TCL = new Concepto_TCLDataTable();
            this.Tables.Add(this.tablaConcepto_TCL);
        }

        /// <summary>
        /// Returns the field set in the constructor rather than looking the table up in Tables.
        /// </summary>
        public Concepto_TCLDataTable Concepto_TCL
        {
            get { return this.tablaConcepto_TCL; }
        }

        [Serializable]
        public partial class Concepto_TCLDataTable : TypedTableBase<Concepto_TCLRow>
        {
            /// <summary>
            /// Column fields, in the order the constructor adds them. The row class reaches each
            /// cell through one of these objects, so each field must hold the column that is
            /// actually in Columns.
            /// </summary>
            private DataColumn columnaCodConcepto;
            private DataColumn columnaConcepto;
            private DataColumn columnaTipoConcepto;
            private DataColumn columnaDescuentoLibranzaTipo;
            private DataColumn columnaActivo;
            private DataColumn columnaEsGravable;
            private DataColumn columnaEsSalarial;
            private DataColumn columnaEsNovedad;
            private DataColumn columnaCodUnidadNovedad;
            private DataColumn columnaCodReglaValidacion;
            private DataColumn columnaCodDominio;
            private DataColumn columnaPrioridadDescuento;
            private DataColumn columnaEsDeducibleRetencion;
            private DataColumn columnaAjustable;
            private DataColumn columnaEsBeneficio;
            private DataColumn columnaEsPrestacionGALBEDEX;
            private DataColumn columnaCodConceptoBase;
            private DataColumn columnaTipoTercero;
            private DataColumn columnaCodTercero;
            private DataColumn columnaCodFondoTipo;
            private DataColumn columnaObsConcepto;
            private DataColumn columnaFuncionNovedad;
            private DataColumn columnaIntervenido;
            private DataColumn columnaCodTerceroIntervencion;
            private DataColumn columnaCodigoProceso;

            /// <summary>
            /// Builds the 25 columns with no DefaultValue and with AllowDBNull at its default of
            /// true, so a new row holds DBNull in every cell. The order of the Add calls fixes each
            /// ordinal: CodConcepto is Columns[0], PrioridadDescuento Columns[11], CodTercero
            /// Columns[18] and CodigoProceso Columns[24].
            /// </summary>
            public Concepto_TCLDataTable()
            {
                this.TableName = "Concepto_TCL";
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaConcepto = new DataColumn("Concepto", typeof(string));
                this.Columns.Add(this.columnaConcepto);
                this.columnaTipoConcepto = new DataColumn("TipoConcepto", typeof(string));
                this.Columns.Add(this.columnaTipoConcepto);
                this.columnaDescuentoLibranzaTipo = new DataColumn("DescuentoLibranzaTipo", typeof(string));
                this.Columns.Add(this.columnaDescuentoLibranzaTipo);
                // Activo and the Es... columns, along with Ajustable and Intervenido, are typed
                // string rather than bool, so the table applies no conversion or check to their
                // text.
                this.columnaActivo = new DataColumn("Activo", typeof(string));
                this.Columns.Add(this.columnaActivo);
                this.columnaEsGravable = new DataColumn("EsGravable", typeof(string));
                this.Columns.Add(this.columnaEsGravable);
                this.columnaEsSalarial = new DataColumn("EsSalarial", typeof(string));
                this.Columns.Add(this.columnaEsSalarial);
                this.columnaEsNovedad = new DataColumn("EsNovedad", typeof(string));
                this.Columns.Add(this.columnaEsNovedad);
                this.columnaCodUnidadNovedad = new DataColumn("CodUnidadNovedad", typeof(string));
                this.Columns.Add(this.columnaCodUnidadNovedad);
                this.columnaCodReglaValidacion = new DataColumn("CodReglaValidacion", typeof(string));
                this.Columns.Add(this.columnaCodReglaValidacion);
                this.columnaCodDominio = new DataColumn("CodDominio", typeof(string));
                this.Columns.Add(this.columnaCodDominio);
                // PrioridadDescuento is the first of the four decimal columns; its values are
                // compared and sorted as numbers in DataView sorts and Select expressions, not as
                // text.
                this.columnaPrioridadDescuento = new DataColumn("PrioridadDescuento", typeof(decimal));
                this.Columns.Add(this.columnaPrioridadDescuento);
                this.columnaEsDeducibleRetencion = new DataColumn("EsDeducibleRetencion", typeof(string));
                this.Columns.Add(this.columnaEsDeducibleRetencion);
                this.columnaAjustable = new DataColumn("Ajustable", typeof(string));
                this.Columns.Add(this.columnaAjustable);
                this.columnaEsBeneficio = new DataColumn("EsBeneficio", typeof(string));
                this.Columns.Add(this.columnaEsBeneficio);
                this.columnaEsPrestacionGALBEDEX = new DataColumn("EsPrestacionGALBEDEX", typeof(string));
                this.Columns.Add(this.columnaEsPrestacionGALBEDEX);
                this.columnaCodConceptoBase = new DataColumn("CodConceptoBase", typeof(string));
                this.Columns.Add(this.columnaCodConceptoBase);
                this.columnaTipoTercero = new DataColumn("TipoTercero", typeof(string));
                this.Columns.Add(this.columnaTipoTercero);
                // CodTercero and CodFondoTipo are decimal, unlike the string code CodConcepto, so
                // filters on them need numeric literals, for example CodTercero = 15 rather than a
                // quoted value.
                this.columnaCodTercero = new DataColumn("CodTercero", typeof(decimal));
                this.Columns.Add(this.columnaCodTercero);
                this.columnaCodFondoTipo = new DataColumn("CodFondoTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodFondoTipo);
                this.columnaObsConcepto = new DataColumn("ObsConcepto", typeof(string));
                this.Columns.Add(this.columnaObsConcepto);
                this.columnaFuncionNovedad = new DataColumn("FuncionNovedad", typeof(string));
                this.Columns.Add(this.columnaFuncionNovedad);
                this.columnaIntervenido = new DataColumn("Intervenido", typeof(string));
                this.Columns.Add(this.columnaIntervenido);
                // CodTerceroIntervencion is the last decimal column; the remaining columns added
                // after it are strings.
                this.columnaCodTerceroIntervencion = new DataColumn("CodTerceroIntervencion", typeof(decimal));
                this.Columns.Add(this.columnaCodTerceroIntervencion);
                this.columnaCodigoProceso = new DataColumn("CodigoProceso", typeof(string));
                this.Columns.Add(this.columnaCodigoProceso);
            }

            /// <summary>
            /// Used when the table is rebuilt from serialized state; it hands that state to the
            /// DataTable base constructor.
            /// </summary>
            protected Concepto_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Returns the column object itself; outside the row class it can be passed to DataRow
            /// indexers, or its ColumnName can be used in Select filters and DataView sort strings.
            /// </summary>
            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn ConceptoColumn
            {
                get { return this.columnaConcepto; }
            }

            public DataColumn TipoConceptoColumn
            {
                get { return this.columnaTipoConcepto; }
            }

            public DataColumn DescuentoLibranzaTipoColumn
            {
                get { return this.columnaDescuentoLibranzaTipo; }
            }

            public DataColumn ActivoColumn
            {
                get { return this.columnaActivo; }
            }

            public DataColumn EsGravableColumn
            {
                get { return this.columnaEsGravable; }
            }

            public DataColumn EsSalarialColumn
            {
                get { return this.columnaEsSalarial; }
            }

            public DataColumn EsNovedadColumn
            {
                get { return this.columnaEsNovedad; }
            }

            public DataColumn CodUnidadNovedadColumn
            {
                get { return this.columnaCodUnidadNovedad; }
            }

            public DataColumn CodReglaValidacionColumn
            {
                get { return this.columnaCodReglaValidacion; }
            }

            public DataColumn CodDominioColumn
            {
                get { return this.columnaCodDominio; }
            }

            public DataColumn PrioridadDescuentoColumn
            {
                get { return this.columnaPrioridadDescuento; }
            }

            public DataColumn EsDeducibleRetencionColumn
            {
                get { return this.columnaEsDeducibleRetencion; }
            }

            public DataColumn AjustableColumn
            {
                get { return this.columnaAjustable; }
            }

            public DataColumn EsBeneficioColumn
            {
                get { return this.columnaEsBeneficio; }
            }

            /// <summary>
            /// Exposes the column under the same name the constructor gives it.
            /// </summary>
            public DataColumn EsPrestacionGALBEDEXColumn
            {
                get { return this.columnaEsPrestacionGALBEDEX; }
            }

            public DataColumn CodConceptoBaseColumn
            {
                get { return this.columnaCodConceptoBase; }
            }

            public DataColumn TipoTerceroColumn
            {
                get { return this.columnaTipoTercero; }
            }

            public DataColumn CodTerceroColumn
            {
                get { return this.columnaCodTercero; }
            }

            public DataColumn CodFondoTipoColumn
            {
                get { return this.columnaCodFondoTipo; }
            }

            public DataColumn ObsConceptoColumn
            {
                get { return this.columnaObsConcepto; }
            }

            public DataColumn FuncionNovedadColumn
            {
                get { return this.columnaFuncionNovedad; }
            }

            public DataColumn IntervenidoColumn
            {
                get { return this.columnaIntervenido; }
            }

            public DataColumn CodTerceroIntervencionColumn
            {
                get { return this.columnaCodTerceroIntervencion; }
            }

            public DataColumn CodigoProcesoColumn
            {
                get { return this.columnaCodigoProceso; }
            }

            /// <summary>
            /// Equals Rows.Count, which counts rows marked Deleted until AcceptChanges: 4 accepted
            /// rows with 1 deleted still give 4, and 3 after AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at the given position; an index outside 0 to Count-1 makes Rows throw,
            /// and the cast holds for rows this table builds through NewRowFromBuilder.
            /// </summary>
            public Concepto_TCLRow this[int index]
            {
                get { return (Concepto_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with all 25 cells DBNull; it is not in Rows until
            /// AddConcepto_TCLRow is called, so Count does not change yet.
            /// </summary>
            public Concepto_TCLRow NewConcepto_TCLRow()
            {
                return (Concepto_TCLRow)this.NewRow();
            }

            /// <summary>
            /// DataRowCollection.Add throws ArgumentException for a row already in a table or made
            /// by another table, and ArgumentNullException for null. With no primary key or unique
            /// constraint, a second row with an existing CodConcepto is accepted, so lookups by
            /// code must allow for more than one match.
            /// </summary>
            public void AddConcepto_TCLRow(Concepto_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The DataTable base calls this when it clones or copies, so Clone and Copy return a
            /// Concepto_TCLDataTable rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Concepto_TCLDataTable();
            }

            /// <summary>
            /// Makes NewRow build a Concepto_TCLRow, which is what NewConcepto_TCLRow and the
            /// indexer cast to.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Concepto_TCLRow(builder);
            }

            /// <summary>
            /// Row type the base class uses when it creates arrays of rows for this table.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Concepto_TCLRow);
            }
        }

        public partial class Concepto_TCLRow : DataRow
        {
            /// <summary>
            /// Owning table cast once from Table; each of the 25 properties reaches its column
            /// through it.
            /// </summary>
            private Concepto_TCLDataTable tabla;

            /// <summary>
            /// Internal, so code outside this assembly gets rows only through the table. The base
            /// constructor binds the row to the builder's table before this body runs, so Table can
            /// be read and cast here.
            /// </summary>
            internal Concepto_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Concepto_TCLDataTable)this.Table;
            }

            /// <summary>
            /// The getter casts the stored object to string, which throws InvalidCastException when
            /// the cell is DBNull, so an unset CodConcepto must be tested with IsCodConceptoNull
            /// first. Each string property in this class behaves the same way.
            /// </summary>
            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public string Concepto
            {
                get { return (string)this[this.tabla.ConceptoColumn]; }
                set { this[this.tabla.ConceptoColumn] = value; }
            }

            public string TipoConcepto
            {
                get { return (string)this[this.tabla.TipoConceptoColumn]; }
                set { this[this.tabla.TipoConceptoColumn] = value; }
            }

            public string DescuentoLibranzaTipo
            {
                get { return (string)this[this.tabla.DescuentoLibranzaTipoColumn]; }
                set { this[this.tabla.DescuentoLibranzaTipoColumn] = value; }
            }

            /// <summary>
            /// Activo returns the stored text as is; code comparing it must first check
            /// IsActivoNull, since an unset cell throws here.
            /// </summary>
            public string Activo
            {
                get { return (string)this[this.tabla.ActivoColumn]; }
                set { this[this.tabla.ActivoColumn] = value; }
            }

            public string EsGravable
            {
                get { return (string)this[this.tabla.EsGravableColumn]; }
                set { this[this.tabla.EsGravableColumn] = value; }
            }

            public string EsSalarial
            {
                get { return (string)this[this.tabla.EsSalarialColumn]; }
                set { this[this.tabla.EsSalarialColumn] = value; }
            }

            public string EsNovedad
            {
                get { return (string)this[this.tabla.EsNovedadColumn]; }
                set { this[this.tabla.EsNovedadColumn] = value; }
            }

            public string CodUnidadNovedad
            {
                get { return (string)this[this.tabla.CodUnidadNovedadColumn]; }
                set { this[this.tabla.CodUnidadNovedadColumn] = value; }
            }

            public string CodReglaValidacion
            {
                get { return (string)this[this.tabla.CodReglaValidacionColumn]; }
                set { this[this.tabla.CodReglaValidacionColumn] = value; }
            }

            public string CodDominio
            {
                get { return (string)this[this.tabla.CodDominioColumn]; }
                set { this[this.tabla.CodDominioColumn] = value; }
            }

            /// <summary>
            /// The decimal getter unboxes the stored value and throws InvalidCastException on
            /// DBNull. The property has no nullable form, so IsPrioridadDescuentoNull is the only
            /// way to tell an empty cell from a value.
            /// </summary>
            public decimal PrioridadDescuento
            {
                get { return (decimal)this[this.tabla.PrioridadDescuentoColumn]; }
                set { this[this.tabla.PrioridadDescuentoColumn] = value; }
            }

            public string EsDeducibleRetencion
            {
                get { return (string)this[this.tabla.EsDeducibleRetencionColumn]; }
                set { this[this.tabla.EsDeducibleRetencionColumn] = value; }
            }

            public string Ajustable
            {
                get { return (string)this[this.tabla.AjustableColumn]; }
                set { this[this.tabla.AjustableColumn] = value; }
            }

            public string EsBeneficio
            {
                get { return (string)this[this.tabla.EsBeneficioColumn]; }
                set { this[this.tabla.EsBeneficioColumn] = value; }
            }

            public string EsPrestacionGALBEDEX
            {
                get { return (string)this[this.tabla.EsPrestacionGALBEDEXColumn]; }
                set { this[this.tabla.EsPrestacionGALBEDEXColumn] = value; }
            }

            public string CodConceptoBase
            {
                get { return (string)this[this.tabla.CodConceptoBaseColumn]; }
                set { this[this.tabla.CodConceptoBaseColumn] = value; }
            }

            public string TipoTercero
            {
                get { return (string)this[this.tabla.TipoTerceroColumn]; }
                set { this[this.tabla.TipoTerceroColumn] = value; }
            }

            /// <summary>
            /// Reading returns the stored decimal; setting, for example, 15m stores 15 in the cell,
            /// and a row already in the table and Unchanged becomes Modified.
            /// </summary>
            public decimal CodTercero
            {
                get { return (decimal)this[this.tabla.CodTerceroColumn]; }
                set { this[this.tabla.CodTerceroColumn] = value; }
            }

            public decimal CodFondoTipo
            {
                get { return (decimal)this[this.tabla.CodFondoTipoColumn]; }
                set { this[this.tabla.CodFondoTipoColumn] = value; }
            }

            public string ObsConcepto
            {
                get { return (string)this[this.tabla.ObsConceptoColumn]; }
                set { this[this.tabla.ObsConceptoColumn] = value; }
            }

            public string FuncionNovedad
            {
                get { return (string)this[this.tabla.FuncionNovedadColumn]; }
                set { this[this.tabla.FuncionNovedadColumn] = value; }
            }

            public string Intervenido
            {
                get { return (string)this[this.tabla.IntervenidoColumn]; }
                set { this[this.tabla.IntervenidoColumn] = value; }
            }

            /// <summary>
            /// Same unboxing as the other decimal properties, so an unset CodTerceroIntervencion
            /// throws on read.
            /// </summary>
            public decimal CodTerceroIntervencion
            {
                get { return (decimal)this[this.tabla.CodTerceroIntervencionColumn]; }
                set { this[this.tabla.CodTerceroIntervencionColumn] = value; }
            }

            public string CodigoProceso
            {
                get { return (string)this[this.tabla.CodigoProcesoColumn]; }
                set { this[this.tabla.CodigoProcesoColumn] = value; }
            }

            /// <summary>
            /// Calls DataRow.IsNull with the column object, so this returns true for a DBNull cell,
            /// which is the state of every cell in a freshly created row.
            /// </summary>
            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            /// <summary>
            /// Writes DBNull into the cell; after it the matching getter throws until a value is
            /// set again, and a row already in the table and Unchanged becomes Modified.
            /// </summary>
            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsConceptoNull()
            {
                return this.IsNull(this.tabla.ConceptoColumn);
            }

            public void SetConceptoNull()
            {
                this[this.tabla.ConceptoColumn] = DBNull.Value;
            }

            public bool IsTipoConceptoNull()
            {
                return this.IsNull(this.tabla.TipoConceptoColumn);
            }

            public void SetTipoConceptoNull()
            {
                this[this.tabla.TipoConceptoColumn] = DBNull.Value;
            }

            public bool IsDescuentoLibranzaTipoNull()
            {
                return this.IsNull(this.tabla.DescuentoLibranzaTipoColumn);
            }

            public void SetDescuentoLibranzaTipoNull()
            {
                this[this.tabla.DescuentoLibranzaTipoColumn] = DBNull.Value;
            }

            public bool IsActivoNull()
            {
                return this.IsNull(this.tabla.ActivoColumn);
            }

            public void SetActivoNull()
            {
                this[this.tabla.ActivoColumn] = DBNull.Value;
            }

            public bool IsEsGravableNull()
            {
                return this.IsNull(this.tabla.EsGravableColumn);
            }

            public void SetEsGravableNull()
            {
                this[this.tabla.EsGravableColumn] = DBNull.Value;
            }

            public bool IsEsSalarialNull()
            {
                return this.IsNull(this.tabla.EsSalarialColumn);
            }

            public void SetEsSalarialNull()
            {
                this[this.tabla.EsSalarialColumn] = DBNull.Value;
            }

            public bool IsEsNovedadNull()
            {
                return this.IsNull(this.tabla.EsNovedadColumn);
            }

            public void SetEsNovedadNull()
            {
                this[this.tabla.EsNovedadColumn] = DBNull.Value;
            }

            public bool IsCodUnidadNovedadNull()
            {
                return this.IsNull(this.tabla.CodUnidadNovedadColumn);
            }

            public void SetCodUnidadNovedadNull()
            {
                this[this.tabla.CodUnidadNovedadColumn] = DBNull.Value;
            }

            public bool IsCodReglaValidacionNull()
            {
                return this.IsNull(this.tabla.CodReglaValidacionColumn);
            }

            public void SetCodReglaValidacionNull()
            {
                this[this.tabla.CodReglaValidacionColumn] = DBNull.Value;
            }

            public bool IsCodDominioNull()
            {
                return this.IsNull(this.tabla.CodDominioColumn);
            }

            public void SetCodDominioNull()
            {
                this[this.tabla.CodDominioColumn] = DBNull.Value;
            }

            /// <summary>
            /// Decimal cells can be cleared only through this pair, since the PrioridadDescuento
            /// setter takes a non-nullable decimal.
            /// </summary>
            public bool IsPrioridadDescuentoNull()
            {
                return this.IsNull(this.tabla.PrioridadDescuentoColumn);
            }

            public void SetPrioridadDescuentoNull()
            {
                this[this.tabla.PrioridadDescuentoColumn] = DBNull.Value;
            }

            public bool IsEsDeducibleRetencionNull()
            {
                return this.IsNull(this.tabla.EsDeducibleRetencionColumn);
            }

            public void SetEsDeducibleRetencionNull()
            {
                this[this.tabla.EsDeducibleRetencionColumn] = DBNull.Value;
            }

            public bool IsAjustableNull()
            {
                return this.IsNull(this.tabla.AjustableColumn);
            }

            public void SetAjustableNull()
            {
                this[this.tabla.AjustableColumn] = DBNull.Value;
            }

            public bool IsEsBeneficioNull()
            {
                return this.IsNull(this.tabla.EsBeneficioColumn);
            }

            public void SetEsBeneficioNull()
            {
                this[this.tabla.EsBeneficioColumn] = DBNull.Value;
            }

            public bool IsEsPrestacionGALBEDEXNull()
            {
                return this.IsNull(this.tabla.EsPrestacionGALBEDEXColumn);
            }

            public void SetEsPrestacionGALBEDEXNull()
            {
                this[this.tabla.EsPrestacionGALBEDEXColumn] = DBNull.Value;
            }

            public bool IsCodConceptoBaseNull()
            {
                return this.IsNull(this.tabla.CodConceptoBaseColumn);
            }

            public void SetCodConceptoBaseNull()
            {
                this[this.tabla.CodConceptoBaseColumn] = DBNull.Value;
            }

            public bool IsTipoTerceroNull()
            {
                return this.IsNull(this.tabla.TipoTerceroColumn);
            }

            public void SetTipoTerceroNull()
            {
                this[this.tabla.TipoTerceroColumn] = DBNull.Value;
            }

            public bool IsCodTerceroNull()
            {
                return this.IsNull(this.tabla.CodTerceroColumn);
            }

            public void SetCodTerceroNull()
            {
                this[this.tabla.CodTerceroColumn] = DBNull.Value;
            }

            public bool IsCodFondoTipoNull()
            {
                return this.IsNull(this.tabla.CodFondoTipoColumn);
            }

            public void SetCodFondoTipoNull()
            {
                this[this.tabla.CodFondoTipoColumn] = DBNull.Value;
            }

            public bool IsObsConceptoNull()
            {
                return this.IsNull(this.tabla.ObsConceptoColumn);
            }

            public void SetObsConceptoNull()
            {
                this[this.tabla.ObsConceptoColumn] = DBNull.Value;
            }

            public bool IsFuncionNovedadNull()
            {
                return this.IsNull(this.tabla.FuncionNovedadColumn);
            }

            public void SetFuncionNovedadNull()
            {
                this[this.tabla.FuncionNovedadColumn] = DBNull.Value;
            }

            public bool IsIntervenidoNull()
            {
                return this.IsNull(this.tabla.IntervenidoColumn);
            }

            public void SetIntervenidoNull()
            {
                this[this.tabla.IntervenidoColumn] = DBNull.Value;
            }

            /// <summary>
            /// Null check for the last decimal column, CodTerceroIntervencion.
            /// </summary>
            public bool IsCodTerceroIntervencionNull()
            {
                return this.IsNull(this.tabla.CodTerceroIntervencionColumn);
            }

            public void SetCodTerceroIntervencionNull()
            {
                this[this.tabla.CodTerceroIntervencionColumn] = DBNull.Value;
            }

            public bool IsCodigoProcesoNull()
            {
                return this.IsNull(this.tabla.CodigoProcesoColumn);
            }

            /// <summary>
            /// Last pair; each of the 25 columns has one Is...Null and one Set...Null method, in
            /// column order.
            /// </summary>
            public void SetCodigoProcesoNull()
            {
                this[this.tabla.CodigoProcesoColumn] = DBNull.Value;
            }
        }
    }
}
