/*
 * Reads single values and small result sets about a vinculación and its VinculacionDet_TPP detail
 * rows, plus related novelty, absence and list-value tables. Each method creates its own command
 * on cnBD through Motor, writes SQL whose parameter placeholders come from Motor.CrearParam or
 * Motor.NombreParam, and then reads a scalar or fills a DataTable. The only shared state written
 * here is dtDatos, filled by CargarDatosDedicacion. Paired methods read a base column, and their
 * Encargo variant prefers the encargo column, falling back to the base one. Date-based methods
 * parse a text date with Fecha.ParseFecha and keep only rows in force at that cut date.
 */
using System;
using System.Data;
using System.Linq;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD;
using EVROLIN.HG.BD;
using Newtonsoft.Json;
using System.Data.OracleClient;

namespace EvbeLio.PP.BD
{
	public partial class VinculacionDetBD : BaseBD
	{
        /// <summary>
        /// Metodo que retorna el codigo del  centro de costo.
        /// </summary>
        /// <param name="NumVinculacion">Codigo de la Vinculacion</param> 
        /// <param name="VinculacionDet">Vinculacion Detalle</param>
        /// <param name="encargo">Si es encargo</param>
        /// <returns>Codigo del centro de costo</returns>
        public string CodCentroCostoEncargo(decimal NumVinculacion, decimal VinculacionDet, bool encargo = false)
        {

            // The command is scoped to this call, so it is disposed even when the read or the
            // ToString conversion throws.
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // With encargo true, only the base CODCENTROCOSTO is read. Otherwise the CASE
                // prefers CODCENTROCOSTOENCARGO and falls back to CODCENTROCOSTO when it is NULL.
                // Example: encargo column NULL and base column '100' gives '100'; encargo column
                // '200' gives '200'.
                if (encargo)
                    select.CommandText += "SELECT  CODCENTROCOSTO ";
                else
                    select.CommandText += "SELECT CASE WHEN CODCENTROCOSTOENCARGO IS NULL THEN CODCENTROCOSTO ELSE CODCENTROCOSTOENCARGO END ";
                // The FROM/WHERE tail is appended after the SELECT head, so both branches above
                // share the same filter on the (NumVinculacion, VinculacionDet) key.
                select.CommandText += @" FROM VinculacionDet_TPP 
                     WHERE
                     NumVinculacion = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion) + @"
                     AND VinculacionDet = " + Motor.CrearParam(select, "VinculacionDet", VinculacionDet);
                // The scalar is returned as text, so a numeric code comes back in its string form.
                return Motor.LeerEscalar(select, "").ToString();
            }
        }

        /// <summary>
        /// Metodo que retorna el codigo de la situacion laboral.
        /// </summary>
        /// <param name="NumVinculacion">Codigo de la Vinculacion</param> 
        /// <param name="VinculacionDet">Vinculacion Detalle</param>
        /// <returns>Codigo de la situacion laboral</returns>
        public decimal CodSituacionLaboral(decimal NumVinculacion, decimal VinculacionDet)
        {

            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // Reads the detail row's own situation code, with no date check; compare the
                // overload taking a date, which can return a code from novvinculacion_tpp instead.
                select.CommandText = @"SELECT CodSituacionLaboral FROM VinculacionDet_TPP WHERE NumVinculacion = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion) + " AND VinculacionDet = " + Motor.CrearParam(select, "VinculacionDet", VinculacionDet);
                // The value goes through ToString and decimal.Parse, so any result that does not
                // read as a number makes this call throw rather than return.
                return decimal.Parse(Motor.LeerEscalar(select, 0).ToString());
            }
        }
        /// <summary>
        /// Cod calendario
        /// </summary>
        public decimal CodCalendario(decimal NumVinculacion)
        {
            // The calendar code is read from the VINCULACION_TPP header table, keyed only by
            // NumVinculacion, not from a detail row.
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // As in CodSituacionLaboral, decimal.Parse on the text form means a non-numeric
                // result raises an exception.
                select.CommandText = @" SELECT CODCALENDARIO 
              FROM VINCULACION_TPP
              WHERE
              NUMVINCULACION = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion);
                return decimal.Parse(Motor.LeerEscalar(select, 0).ToString());
            }
        }
        /// <summary>
        /// Metodo que retorna el codigo de la situacion laboral a una fecha.
        /// </summary>
        /// <param name="NumVinculacion">Codigo de la Vinculacion</param> 
        /// <returns>Codigo de la situacion laboral</returns>
        public decimal CodSituacionLaboral(decimal NumVinculacion, string fecha)
        {
            // The text date is parsed once and bound as fechaCorte; every later date comparison
            // reuses that one parameter through NombreParam.
            DateTime fechaCorte = Fecha.ParseFecha(fecha);

            // The command is disposed at the end of the block whatever path the read takes.
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // The CASE returns the situation code of a novvinculacion_tpp row in force at the
                // cut date, if one exists, and otherwise the detail row's own codsituacionlaboral.
                // Each subquery is cut to one row so it can act as a scalar: TOP 1 is emitted for
                // SqlClient and ROWNUM = 1 for OracleClient, and for any other provider neither is
                // added. A novelty with NULL fechaFin counts as open-ended. The outer WHERE keeps
                // only detail rows whose own fechaini/fechaFin span the cut date.
                select.CommandText = @"SELECT  case when " +
                    " (select "+(Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "TOP 1" : string.Empty) +
                    "  codsituacionlaboral from novvinculacion_tpp vn " +                    
                    " where vn.numvinculacion = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion) +
                    " and vn.fechaini <= " + Motor.CrearParam(select, "fechaCorte", fechaCorte) +
                    " and (vn.fechaFin >= " + Motor.NombreParam("fechaCorte") + " or vn.fechaFin is Null) "+
                    (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM = 1 " : string.Empty)+ ") " +
                    "  is null then codsituacionlaboral else " +
                    " (select " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "TOP 1" : string.Empty) + "  codsituacionlaboral from novvinculacion_tpp vn "+
                    " where vn.numvinculacion = " + Motor.NombreParam("NumVinculacion") +
                    " and vn.fechaini <= " + Motor.NombreParam("fechaCorte") +
                    " and (vn.fechaFin >= " + Motor.NombreParam("fechaCorte") + " or vn.fechaFin is Null)" +
                    (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM = 1 " : string.Empty) + ") end codsitlaboral "+
                 " FROM vinculaciondet_tpp vd"+
                 " WHERE numvinculacion = " + Motor.NombreParam("NumVinculacion") +
                 " and vd.fechaini <=" + Motor.NombreParam("fechaCorte") +
                 " and (vd.fechaFin >= " + Motor.NombreParam("fechaCorte") + " Or vd.fechaFin is Null)";
                // Unlike the other numeric readers, this uses Convert.ToDecimal directly on the
                // scalar object instead of parsing its text.
                return Convert.ToDecimal(Motor.LeerEscalar(select, 0));
            }
        }

        /// <summary>
		/// Metodo que retorna el codigo de la dependencia.
		/// </summary>
        /// <param name="NumVinculacion">Codigo de la Vinculacion</param> 
        /// <param name="VinculacionDet">Vinculacion Detalle</param>
        /// <returns>Codigo de la dependencia</returns>
        public string CodDependencia(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaIni)
        {
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // FechaIni is not part of the query; the row is picked by the two key values
                // alone.
                select.CommandText = @"SELECT  Coddependencia  FROM VinculacionDet_TPP WHERE NumVinculacion = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion) + " AND VinculacionDet = " + Motor.CrearParam(select, "VinculacionDet", VinculacionDet);
                return Motor.LeerEscalar(select, "").ToString();
            }
        }

        /// <summary>
		/// Metodo que retorna el codigo de la dependencia del encargo
		/// </summary>
        /// <param name="NumVinculacion">Codigo de la Vinculacion</param> 
        /// <param name="VinculacionDet">Vinculacion Detalle</param>
        /// <returns>Codigo de la dependencia</returns>
        public string CodDependenciaEncargo(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaIni, bool coddependencia  = false)
        {
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // Same pattern as CodCentroCostoEncargo. A true flag reads the base
                // Coddependencia. False prefers Coddependenciaencargo, falling back to
                // Coddependencia when it is NULL.
                if (coddependencia)
                    select.CommandText += "SELECT   Coddependencia ";
                else
                    select.CommandText += " SELECT  CASE WHEN Coddependenciaencargo is null then Coddependencia else  Coddependenciaencargo end  ";
                // The shared FROM/WHERE is appended after whichever SELECT head was chosen, so the
                // head must be written first.
                select.CommandText += @"
                     FROM VinculacionDet_TPP
                     WHERE
                     NumVinculacion  = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion) + @"
                     AND VinculacionDet = " + Motor.CrearParam(select, "VinculacionDet", VinculacionDet);
                return Motor.LeerEscalar(select, "").ToString();
            }
        }

        /// <summary>
        /// Metodo que obtener la dependencia gobierna por el tipo
        /// </summary>
        /// <param name="CodDependencia">Codigo de la dependencia</param>
        /// <param name="Tipo">Tipo de Dependencia</param>
        public string ObtenerDependenciaGobiernaXDependencia(string CodDependencia, decimal Tipo)
        {
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // Calls the database function DEPENDENCIAGOBIERNAXTIPO_FREO, qualified with the
                // prefix from Motor.Sql.Owner(). Oracle requires a FROM clause, so FROM DUAL is
                // appended only for OracleClient; SQL Server accepts a SELECT of a function with
                // no table.
                select.CommandText = @"SELECT " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(" + Motor.CrearParam(select, "CODDEPENDENCIA", CodDependencia) + @"," + Motor.CrearParam(select, "TIPO", Tipo) + ") "+(Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient)? " FROM DUAL " : string.Empty);
                return Motor.LeerEscalar(select, "").ToString();
            }         
        }
        /// <summary>
		/// Metodo que retorna el codigo de cargo en la empresa.
		/// </summary>
        /// <param name="NumVinculacion">Codigo de la Vinculacion</param> 
        /// <param name="VinculacionDet">Vinculacion Detalle</param>
        /// <returns>Codigo del cargo en la empresa</returns>
        public string CodCargoEmpresa(decimal NumVinculacion, decimal VinculacionDet)
        {
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                select.CommandText = @"SELECT CodCargoempresa  FROM VinculacionDet_TPP WHERE NumVinculacion = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion) + " AND VinculacionDet = " + Motor.CrearParam(select, "VinculacionDet", VinculacionDet);
                return Motor.LeerEscalar(select, "").ToString();
            }
        }
       
        /// <summary>
		/// Metodo que retorna el codigo de cargo en la empresa del encargo.
		/// </summary>
        /// <param name="NumVinculacion">Codigo de la Vinculacion</param> 
        /// <param name="VinculacionDet">Vinculacion Detalle</param>
        /// <param name="encargo">si es encargo</param>
        /// <returns>Codigo del cargo en la empresa</returns>
        public string CodCargoEmpresaEncargo(decimal NumVinculacion, decimal VinculacionDet, bool encargo = false)
        {
            // Here each branch assigns CommandText with = rather than +=, so the chosen head
            // starts the text and the tail is appended below.
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // True reads CodCargoempresa only. False returns CODENCARGO when present and
                // CodCargoempresa when CODENCARGO is NULL.
                if(encargo)
                    select.CommandText = @"SELECT  CodCargoempresa  ";
                else
                    select.CommandText = @"SELECT CASE WHEN CODENCARGO is null then CodCargoempresa else CODENCARGO end ";

                select.CommandText += @" FROM VinculacionDet_TPP
                     WHERE
                     NumVinculacion = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion) + @"
                     AND VinculacionDet = " + Motor.CrearParam(select, "VinculacionDet", VinculacionDet);
                return Motor.LeerEscalar(select, "").ToString();
            }
        }

        /// <summary>
		/// Metodo que retorna el grado del cargo.
		/// </summary>
        /// <param name="NumVinculacion">Codigo de la Vinculacion</param> 
        /// <param name="VinculacionDet">Vinculacion Detalle</param>
        /// <returns>Grado del cargo</returns>
        public string Grado(decimal NumVinculacion, decimal VinculacionDet)
        {
            // Reads the detail row's grade as text; the Encargo variant below can substitute
            // gradoencargo.
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                select.CommandText = @"SELECT Grado  FROM VinculacionDet_TPP WHERE NumVinculacion = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion) + " AND VinculacionDet = " + Motor.CrearParam(select, "VinculacionDet", VinculacionDet);
                return Motor.LeerEscalar(select, "").ToString();
            }
        }

        /// <summary>
		/// Metodo que retorna el grado del cargo del encargo.
		/// </summary>
        /// <param name="NumVinculacion">Codigo de la Vinculacion</param> 
        /// <param name="VinculacionDet">Vinculacion Detalle</param>
        /// <returns>Grado del cargo</returns>
        public string GradoEncargo(decimal NumVinculacion, decimal VinculacionDet, bool encargo = false)
        {
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // True reads Grado. False prefers gradoencargo, falling back to Grado when it is
                // NULL.
                if(encargo)
                    select.CommandText += " SELECT  Grado ";
                else
                    select.CommandText += " SELECT case when gradoencargo is null then Grado else gradoencargo end ";
                select.CommandText += @" FROM VinculacionDet_TPP
                     WHERE
                     NumVinculacion = " + Motor.CrearParam(select, "NumVinculacion", NumVinculacion) + @"
                     AND VinculacionDet = " + Motor.CrearParam(select, "VinculacionDet", VinculacionDet);
                return Motor.LeerEscalar(select, "").ToString();
            }
        }
        /// <summary>
        /// Looks for another vinculación that references the given one (refnumvinculacion) and
        /// starts inside the period of the given detail row, excluding vinculacionEmpleado; it
        /// returns the highest matching NUMVINCULACION.
        /// </summary>
        public decimal VinculacionDetReferenciado(decimal Vinculacion, decimal VinculacionDet, decimal vinculacionEmpleado)
        {
            decimal negVinculacionDetReferenciado;
            // Initialised before the query; it is overwritten by the parsed scalar below.
            negVinculacionDetReferenciado = 0;

            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {

                // The derived table vdr holds the fechaini/fechafin of the reference detail row.
                // Candidate rows must start on or after vdr.fechaini and on or before
                // vdr.fechafin, with a NULL fechafin meaning the window is open. Example: a
                // reference window from 1 March to 30 June accepts a row starting 15 April and
                // rejects one starting 1 July. The "Vinculacion" placeholder is created once and
                // reused through NombreParam for refnumvinculacion.
                select.CommandText =  "SELECT MAX(vd.NUMVINCULACION) " +
                    " FROM vinculaciondet_tpp vd," +
                    "      (SELECT vd2.numvinculacion, vd2.fechaini, vd2.fechafin " +
                    "         FROM vinculaciondet_tpp vd2" +
                    "        WHERE vd2.numvinculacion = " + Motor.CrearParam(select, "Vinculacion") +
                    "          AND vd2.vinculaciondet = " + Motor.CrearParam(select, "VinculacionDet") +
                    " ) vdr" +
                    "   WHERE vd.refnumvinculacion = " + Motor.NombreParam("Vinculacion") +
                    "   AND vd.fechaini >= vdr.fechaini" +
                    "   AND vd.numvinculacion <> " + Motor.CrearParam(select, "vinculacionEmpleado") +
                    "   AND (vd.fechaini <= vdr.fechafin OR vdr.fechafin IS NULL)";
                // Parameters were created without values while the SQL text was built; their
                // values are bound here, after the text is complete.
                Motor.ValorParam(select, "Vinculacion", Vinculacion);
                Motor.ValorParam(select, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(select, "vinculacionEmpleado", vinculacionEmpleado);
                // MAX gives a single scalar, parsed with decimal.Parse; a non-numeric result
                // throws.
                negVinculacionDetReferenciado = decimal.Parse(Motor.LeerEscalar(select, 0).ToString());
                return negVinculacionDetReferenciado;
            }                
        }
        /// <summary>
        /// Same search as the overload above, restricted to what is still in force at the text date
        /// fechaCorte.
        /// </summary>
        public decimal VinculacionDetReferenciado(decimal Vinculacion, decimal VinculacionDet, decimal vinculacionEmpleado, string fechaCorte)
        {
            decimal negVinculacionDetReferenciado;
            negVinculacionDetReferenciado = 0;
            // The parsed date is bound as fechaInicial and used for both the detail end date and
            // the retirement date tests.
            DateTime fechaInicial = Fecha.ParseFecha(fechaCorte);
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // Compared with the three-argument overload, this joins vinculacion_tpp. It keeps
                // only candidate rows that are open (fechafin NULL) or end exactly on the cut
                // date, and whose vinculación has no retirofecha or retires on or after that date.
                // Example: with a cut date of 31 May, a row ending 31 May passes and one ending 30
                // May does not.
                select.CommandText = "SELECT MAX(vd.NUMVINCULACION) " +
                    " FROM vinculaciondet_tpp vd, vinculacion_tpp v, " +
                    "      (SELECT vd2.numvinculacion, vd2.fechaini, vd2.fechafin " +
                    "         FROM vinculaciondet_tpp vd2" +
                    "        WHERE vd2.numvinculacion = " + Motor.CrearParam(select, "Vinculacion") +
                    "          AND vd2.vinculaciondet = " + Motor.CrearParam(select, "VinculacionDet") +
                    " ) vdr" +
                    "   WHERE vd.refnumvinculacion = " + Motor.NombreParam("Vinculacion") +
                    "   AND vd.numvinculacion = v.numvinculacion" +
                    "   AND vd.fechaini >= vdr.fechaini" +
                    "   AND (vd.fechafin is null OR vd.fechafin = " + Motor.CrearParam(select, "fechaInicial") + ")" +
                    "   AND (v.retirofecha is null OR v.retirofecha >= " + Motor.NombreParam("fechaInicial") + ")" +
                    "   AND vd.numvinculacion <> " + Motor.CrearParam(select, "vinculacionEmpleado") +
                    "   AND (vd.fechaini <= vdr.fechafin OR vdr.fechafin IS NULL)";
                // All four values are bound only after the text containing their placeholders has
                // been built.
                Motor.ValorParam(select, "Vinculacion", Vinculacion);
                Motor.ValorParam(select, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(select, "vinculacionEmpleado", vinculacionEmpleado);
                Motor.ValorParam(select, "fechaInicial", fechaInicial);
                negVinculacionDetReferenciado = decimal.Parse(Motor.LeerEscalar(select, 0).ToString());
                return negVinculacionDetReferenciado;
            }
        }
        /// <summary>
        /// Finds another referencing vinculación whose encargo (coddependenciaencargo, codencargo)
        /// matches the reference detail's base dependency and cargo. It returns the highest match
        /// as text rather than a number.
        /// </summary>
        public string cargoReferenciaVinculacion(decimal Vinculacion, decimal VinculacionDet, decimal vinculacionEmpleado, string fechaCorte)
        {
            string cargoReferenciado = string.Empty;
            DateTime fechaInicial = Fecha.ParseFecha(fechaCorte);
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // Beyond the date and retirement rules of the date overload of
                // VinculacionDetReferenciado, both encargo columns must equal vdr's coddependencia
                // and codcargoempresa. A candidate with NULL encargo columns never matches,
                // because SQL equality with NULL is not true.
                select.CommandText = "SELECT MAX(vd.NUMVINCULACION) " +
                    " FROM vinculaciondet_tpp vd, vinculacion_tpp v, " +
                    "      (SELECT vd2.numvinculacion, vd2.fechaini, vd2.fechafin, coddependencia, codcargoempresa " +
                    "         FROM vinculaciondet_tpp vd2" +
                    "        WHERE vd2.numvinculacion = " + Motor.CrearParam(select, "Vinculacion") +
                    "          AND vd2.vinculaciondet = " + Motor.CrearParam(select, "VinculacionDet") +
                    " ) vdr" +
                    "   WHERE vd.refnumvinculacion = " + Motor.NombreParam("Vinculacion") +
                    "   AND vd.numvinculacion = v.numvinculacion" +
                    "   AND vd.fechaini >= vdr.fechaini" +
                    "   AND vd.coddependenciaencargo = vdr.coddependencia and vd.codencargo = vdr.codcargoempresa " +
                    "   AND (vd.fechafin is null OR vd.fechafin = " + Motor.CrearParam(select, "fechaInicial") + ")" +
                    "   AND (v.retirofecha is null OR v.retirofecha >= " + Motor.NombreParam("fechaInicial") + ")" +
                    "   AND vd.numvinculacion <> " + Motor.CrearParam(select, "vinculacionEmpleado") +
                    "   AND (vd.fechaini <= vdr.fechafin OR vdr.fechafin IS NULL)";
                Motor.ValorParam(select, "Vinculacion", Vinculacion);
                Motor.ValorParam(select, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(select, "vinculacionEmpleado", vinculacionEmpleado);
                Motor.ValorParam(select, "fechaInicial", fechaInicial);
                // The scalar is returned through ToString, without any numeric parse.
                cargoReferenciado = Motor.LeerEscalar(select, "").ToString();
                return cargoReferenciado;
            }
        }

        /// <summary>
        /// Cargo referencia vinculacion propiedad
        /// </summary>
        public bool cargoReferenciaVinculacionPropiedad(decimal Vinculacion, decimal VinculacionDet, decimal vinculacionEmpleado, string fechaCorte)
        {
            // Holds the parsed MAX value; only its comparison with zero decides the boolean
            // result.
            decimal cargoReferenciado = 0;
            DateTime fechaInicial = Fecha.ParseFecha(fechaCorte);
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // Looser than cargoReferenciaVinculacion. The dependency may match through either
                // the candidate's encargo column or its base column, and the same applies to the
                // cargo, so a candidate holding the position as owner or by encargo both count.
                select.CommandText = "SELECT MAX(vd.NUMVINCULACION) " +
                    " FROM vinculaciondet_tpp vd, vinculacion_tpp v, " +
                    "      (SELECT vd2.numvinculacion, vd2.fechaini, vd2.fechafin, coddependencia, codcargoempresa " +
                    "         FROM vinculaciondet_tpp vd2" +
                    "        WHERE vd2.numvinculacion = " + Motor.CrearParam(select, "Vinculacion") +
                    "          AND vd2.vinculaciondet = " + Motor.CrearParam(select, "VinculacionDet") +
                    " ) vdr" +
                    "   WHERE vd.refnumvinculacion = " + Motor.NombreParam("Vinculacion") +
                    "   AND vd.numvinculacion = v.numvinculacion" +
                    "   AND vd.fechaini >= vdr.fechaini" +
                    "   AND (vd.coddependenciaencargo = vdr.coddependencia or vd.coddependencia = vdr.coddependencia) and (vd.codencargo = vdr.codcargoempresa or vd.codcargoempresa = vdr.codcargoempresa) " +
                    "   AND (vd.fechafin is null OR vd.fechafin = " + Motor.CrearParam(select, "fechaInicial") + ")" +
                    "   AND (v.retirofecha is null OR v.retirofecha >= " + Motor.NombreParam("fechaInicial") + ")" +
                    "   AND vd.numvinculacion <> " + Motor.CrearParam(select, "vinculacionEmpleado") +
                    "   AND (vd.fechaini <= vdr.fechafin OR vdr.fechafin IS NULL)";
                Motor.ValorParam(select, "Vinculacion", Vinculacion);
                Motor.ValorParam(select, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(select, "vinculacionEmpleado", vinculacionEmpleado);
                Motor.ValorParam(select, "fechaInicial", fechaInicial);
                // decimal.Parse on the scalar text throws if the result is not numeric.
                cargoReferenciado = decimal.Parse(Motor.LeerEscalar(select, 0).ToString());
                // Any non-zero vinculación number means a matching holder was found.
                if ( cargoReferenciado != 0)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Compares candidate rows against the reference detail's encargo dependency and cargo,
        /// rather than its base ones. It returns the highest matching vinculación as text.
        /// </summary>
        public string EncargoReferenciaVinculacion(decimal Vinculacion, decimal VinculacionDet, decimal vinculacionEmpleado, string fechaCorte, bool encangoencargo = false)
        {
            string cargoReferenciado = string.Empty;
            DateTime fechaInicial = Fecha.ParseFecha(fechaCorte);
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // vdr carries both the encargo columns and the base
                // coddependencia/codcargoempresa, so either branch below can compare against them.
                select.CommandText = "SELECT MAX(vd.NUMVINCULACION) " +
                    " FROM vinculaciondet_tpp vd, vinculacion_tpp v, " +
                    "      (SELECT vd2.numvinculacion, vd2.fechaini, vd2.fechafin, coddependenciaencargo, codencargo, vd2.coddependencia, vd2.codcargoempresa " +
                    "         FROM vinculaciondet_tpp vd2" +
                    "        WHERE vd2.numvinculacion = " + Motor.CrearParam(select, "Vinculacion") +
                    "          AND vd2.vinculaciondet = " + Motor.CrearParam(select, "VinculacionDet") +
                    " ) vdr" +
                    "   WHERE vd.refnumvinculacion = " + Motor.NombreParam("Vinculacion") +
                    "   AND vd.numvinculacion = v.numvinculacion" +
                    "   AND vd.fechaini >= vdr.fechaini";
                // Both branches accept a candidate whose encargo or base column equals the
                // reference's encargo column. When encangoencargo is true, the candidate's encargo
                // column may also equal the reference's base column. Each dependency test is ANDed
                // with the matching cargo test.
                if (encangoencargo)
                    select.CommandText +=
                             "   AND (vd.coddependenciaencargo = vdr.coddependenciaencargo or vd.coddependencia = vdr.coddependenciaencargo or vd.coddependenciaencargo = vdr.coddependencia)" +
                             "   AND (vd.codencargo = vdr.codencargo or vd.codcargoempresa = vdr.codencargo or vd.codencargo = vdr.codcargoempresa) ";
                else
                    select.CommandText +=
                             "   AND (vd.coddependenciaencargo = vdr.coddependenciaencargo or vd.coddependencia = vdr.coddependenciaencargo )" +
                             "    AND (vd.codencargo = vdr.codencargo or vd.codcargoempresa = vdr.codencargo ) ";
                // The date, retirement, exclusion and reference-window conditions are appended
                // last and apply to both branches.
                select.CommandText +=
                    " AND (vd.fechafin is null OR vd.fechafin = " + Motor.CrearParam(select, "fechaInicial") + ")" +
                    "   AND (v.retirofecha is null OR v.retirofecha >= " + Motor.NombreParam("fechaInicial") + ")" +
                    "   AND vd.numvinculacion <> " + Motor.CrearParam(select, "vinculacionEmpleado") +
                    "   AND (vd.fechaini <= vdr.fechafin OR vdr.fechafin IS NULL)";
                Motor.ValorParam(select, "Vinculacion", Vinculacion);
                Motor.ValorParam(select, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(select, "vinculacionEmpleado", vinculacionEmpleado);
                Motor.ValorParam(select, "fechaInicial", fechaInicial);
                // The string "0" is passed to LeerEscalar here, unlike the "" used in
                // cargoReferenciaVinculacion.
                cargoReferenciado = Motor.LeerEscalar(select, "0").ToString();
                return cargoReferenciado;
            }
        }

        /// <summary>
        /// Searches within the same vinculación rather than among referencing ones. It looks for a
        /// detail row, in force at the cut date, with the same encargo dependency and cargo as the
        /// given detail. It returns that vinculación number as text.
        /// </summary>
        public string EsEncargoVinculacion(decimal Vinculacion, decimal VinculacionDet, string fechaCorte)
        {
            string cargoReferenciado = string.Empty;
            DateTime fechaInicial = Fecha.ParseFecha(fechaCorte);
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // Because vd.numvinculacion = vdr.numvinculacion, any match can only be the given
                // vinculación itself. A reference detail with NULL encargo columns matches
                // nothing, since NULL equality is never true.
                select.CommandText = "SELECT MAX(vd.NUMVINCULACION) " +
                    " FROM vinculaciondet_tpp vd, vinculacion_tpp v, " +
                    "      (SELECT vd2.numvinculacion, vd2.fechaini, vd2.fechafin, coddependenciaencargo, codencargo " +
                    "         FROM vinculaciondet_tpp vd2" +
                    "        WHERE vd2.numvinculacion = " + Motor.CrearParam(select, "Vinculacion") +
                    "          AND vd2.vinculaciondet = " + Motor.CrearParam(select, "VinculacionDet") +
                    " ) vdr" +
                    "   WHERE vd.numvinculacion = vdr.numvinculacion" +
                    "   AND vd.numvinculacion = v.numvinculacion" +
                    "   AND vd.fechaini >= vdr.fechaini" +
                    "   AND vd.coddependenciaencargo = vdr.coddependenciaencargo and vd.codencargo = vdr.codencargo" +
                    "   AND (vd.fechafin is null OR vd.fechafin = " + Motor.CrearParam(select, "fechaInicial") + ")" +
                    "   AND (v.retirofecha is null OR v.retirofecha >= " + Motor.NombreParam("fechaInicial") + ")" +
                    "   AND (vd.fechaini <= vdr.fechafin OR vdr.fechafin IS NULL)";
                // Only three parameters are bound; there is no vinculacionEmpleado exclusion in
                // this query.
                Motor.ValorParam(select, "Vinculacion", Vinculacion);
                Motor.ValorParam(select, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(select, "fechaInicial", fechaInicial);
                cargoReferenciado = Motor.LeerEscalar(select, "0").ToString();
                return cargoReferenciado;
            }
        }


        /// <summary>
        /// Returns true when a novvinculacion_tpp row of this vinculación covers the cut date,
        /// meaning FECHAINI is on or before it and FECHAFIN on or after it.
        /// </summary>
        public bool ExisteAusenciaVinculacion(decimal Vinculacion, string fechaCorte)
        {
            decimal cargoReferenciado = 0;
            DateTime fechaInicial = Fecha.ParseFecha(fechaCorte);
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // Unlike CodSituacionLaboral, a NULL FECHAFIN is not treated as open-ended here,
                // so a novelty without an end date never counts.
                select.CommandText = "SELECT 1 FROM NOVVINCULACION_TPP WHERE NUMVINCULACION =" + Motor.CrearParam(select, "Vinculacion") +
                    " AND FECHAFIN >= " + Motor.CrearParam(select, "fechaInicial") +
                    " AND FECHAINI <= " + Motor.NombreParam("fechaInicial");
                Motor.ValorParam(select, "Vinculacion", Vinculacion);
                Motor.ValorParam(select, "fechaInicial", fechaInicial);
                // The query selects the literal 1, so the result is true only when the parsed
                // scalar equals 1.
                cargoReferenciado = decimal.Parse(Motor.LeerEscalar(select, 0).ToString());
                if (cargoReferenciado == 1)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// True when the given detail row has a CODENCARGO value, meaning it carries an encargo.
        /// </summary>
        public bool EsEncargoVinculacionPrincipal(decimal Vinculacion, decimal VinculacionDet)
        {
            decimal cargoReferenciado = 0;
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // Selecting the constant 1 under a CODENCARGO IS NOT NULL filter turns the check
                // into an existence test for that single key.
                select.CommandText = "SELECT 1 FROM VINCULACIONDET_TPP WHERE NUMVINCULACION =" + Motor.CrearParam(select, "Vinculacion") + " AND  VINCULACIONDET = " + Motor.CrearParam(select, "VinculacionDet") + " AND CODENCARGO IS NOT NULL";
                Motor.ValorParam(select, "Vinculacion", Vinculacion);
                Motor.ValorParam(select, "VinculacionDet", VinculacionDet);
                cargoReferenciado = decimal.Parse(Motor.LeerEscalar(select, 0).ToString());
                if (cargoReferenciado == 1)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// MEtodo que carga los datos de la Dedicacion laboral en el datatable dtdatos
        /// </summary>
        /// <returns>la consulta que trae los datos</returns>
        public string CargarDatosDedicacion()
        {
            // Delegates with EsFiltro false, which the summary of the overload describes as
            // loading all rows.
            return CargarDatosDedicacion(false);
        }

        /// <summary>
        /// MEtodo que carga los datos de la Dedicacion laboral en el datatable dtdatos
        /// </summary>
        /// <param name="EsFiltro">
        /// True: si se carga la consulta para un filtro usando Following algo así 1,2,3,4 para mostrar sólo los datos filtrados
        /// False: Muestra todos los datos
        /// </param>
        /// <returns>la consulta que trae los datos</returns>
        public string CargarDatosDedicacion(bool EsFiltro)
        {
            // Fills the shared dtDatos table rather than a new one. The columns are renamed Codigo
            // and Descripcion, and rows are ordered by code from highest to lowest.
            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                select.CommandText =
                    @"Select CodDedicacionLaboral Codigo,DedicacionLaboral Descripcion " +
                     " from DedicacionLaboral_TPP Order by CodDedicacionLaboral desc";

                // EsFiltro is passed through to Motor.CargarDatos unchanged; the SQL text is the
                // same either way.
                Motor.CargarDatos(dtDatos, select, EsFiltro);
                // Returns the SQL text, so callers get the query as well as the filled table.
                return select.CommandText;
            }
        }

        /// <summary>
        /// Reads list-value rows of code 'VinDetEsqFecSuc' whose VALOR1 equals the given frequency
        /// code. VALOR2, VALOR3 and VALOR4 are exposed as ESQUEMA, SUCURSAL and GRUPORIESGO.
        /// </summary>
        public DataTable ObtenerValoresEsqFrecSuc(string CodFrecuencia)
        {
            // A fresh table is created per call and handed to the caller, so results are not
            // shared with dtDatos.
            DataTable dtEsqGruSuc = new DataTable();

            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                select.CommandText = @"SELECT VALOR2 ESQUEMA,VALOR3 SUCURSAL,VALOR4 GRUPORIESGO FROM LISTAVALOR_TH WHERE CODLISTAVALOR = 'VinDetEsqFecSuc' AND VALOR1 = " + Motor.CrearParam(select, "VALOR1");
                Motor.ValorParam(select, "VALOR1", CodFrecuencia);
                Motor.CargarDatos(dtEsqGruSuc, select);
                return dtEsqGruSuc;
            }
        }
        /// <summary>
        /// Carga las novedades por vinculación del empleado 
        /// con columnas relevantes para actosAdmin.HistorialAdministrativas.
        /// </summary>
        public DataTable CargarNovedadesPorVinculacion(object NumVinculacion)
        {
            DataTable dtCargarNovedadesPorVinculacion = new DataTable();

            using (IDbCommand select = Motor.CrearCommand(cnBD))
            {
                // The CTE unions two sources into one history: detail rows of VinculacionDet_TPP
                // with their novelty type name, and absences from Ausencia_TSS with their absence
                // type name. Both are LEFT-joined to the administrative act table, so rows without
                // a type or act are still kept, with NULL names. Detail rows need a non-NULL
                // FechaIni. UNION, not UNION ALL, drops rows that are identical in every column.
                // The final SELECT sorts everything by start date.
                select.CommandText = @" WITH base AS (
            SELECT 
                VN.VinculacionNovedad AS TipoNovedad,
                act.ActoAdministrativo AS ActoAdministrativo,
                VD.NumeroActoAdministrativo AS NumeroActoAdministrativo,
                VD.FechaActoAdministrativo AS FechaActoAdministrativo,
                VD.FechaIni AS FechaInicioNovedad,
                VD.FechaFin AS FechaFinNovedad,
                VD.Obs AS Observaciones
            FROM VinculacionDet_TPP VD
            LEFT JOIN VinculacionNovedad_TPP VN 
                ON VN.CodVinculacionNovedad = VD.CodVinculacionNovedad
            LEFT JOIN ActoAdministrativo_TH ACT 
                ON ACT.CodActoAdministrativo = VD.CodActoAdministrativo
            WHERE VD.NumVinculacion = " + Motor.NombreParam("NumVinculacion") + @"
                AND VD.FechaIni IS NOT NULL
                AND NOT EXISTS (
                SELECT 1
                FROM LISTAVALOR_TH LV
                WHERE LV.CODLISTAVALOR = 'HISTORIALADMINISTRATIVAS'
                  AND ',' " + Motor.Sql.Concat() + " LV.VALOR1 " + Motor.Sql.Concat() + " ',' LIKE '%,' " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("VD.CODVINCULACIONNOVEDAD") + " " + Motor.Sql.Concat() + @" ',%'
            )
            UNION

            SELECT 
                VN.AusenciaTipo AS TipoNovedad,
                act.ActoAdministrativo AS ActoAdministrativo,
                VD.NumeroActoAdministrativo AS NumeroActoAdministrativo,
                VD.FechaActoAdministrativo AS FechaActoAdministrativo,
                VD.FECHAOCURRENCIA AS FechaInicioNovedad,
                (CASE WHEN VD.DIASCALENDARIO > 1 THEN VD.FECHAOCURRENCIA + (VD.DIASCALENDARIO - 1) ELSE VD.FECHAOCURRENCIA END) AS FechaFinNovedad,
                VD.Obs AS Observaciones
            FROM Ausencia_TSS VD
            LEFT JOIN AusenciaTipo_TSS VN 
                ON VN.CodAusenciaTipo = VD.CodAusenciaTipo
            LEFT JOIN ActoAdministrativo_TH ACT 
                ON ACT.CodActoAdministrativo = VD.CodActoAdministrativo
            WHERE VD.NumVinculacion = " + Motor.CrearParam(select, "NumVinculacion") + @"
            AND NOT EXISTS (
                SELECT 1
                FROM LISTAVALOR_TH LV
                WHERE LV.CODLISTAVALOR = 'HISTORIALADMINISTRATIVAS'
                  AND ',' " + Motor.Sql.Concat() + " LV.VALOR2 " + Motor.Sql.Concat() + " ',' LIKE '%,' " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("VD.CODAUSENCIATIPO") + " " + Motor.Sql.Concat() + @" ',%'
            )

            )
            SELECT         
                TipoNovedad,
                ActoAdministrativo,
                NumeroActoAdministrativo,
                FechaActoAdministrativo,
                FechaInicioNovedad,
                FechaFinNovedad,
                Observaciones
            FROM base
            ORDER BY FechaInicioNovedad";
                // The value is bound only after the full text, including both branches that use
                // the placeholder, has been built.
                Motor.ValorParam(select, "NUMVINCULACION", NumVinculacion);
                // Fills the new local table and returns it, without touching dtDatos.
                Motor.CargarDatos(dtCargarNovedadesPorVinculacion, select);
                return dtCargarNovedadesPorVinculacion;
            }
        }

    }
}
