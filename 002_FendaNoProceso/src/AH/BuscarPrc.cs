/*
 * Turns lookup configurations into SQL that returns either one code's description or up to 200
 * matching code/description pairs. It also runs fixed employee and affiliate searches by document
 * type and number. Each method loads its configuration record by code, builds the SQL text from
 * the record's table, column or stored-query fields plus the caller's value, and checks that text
 * with Util.EsConsultaValida before running it. The connection comes from the record's own
 * connection code, a pensioners entity named in settings, or the default used by _buscarBD. The
 * ...API methods wrap the local lookup and may also call ClienteApiDorlenex over HTTP.
 */
using FendaNo.BD.AH;
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.Particular;
using System.Globalization;

namespace FendaNo.Proceso.AH;

public class BuscarPrc : BasePrc
{
    /// <summary>
    /// Built from the Motor alone; it loads configuration records and runs queries on the default
    /// connection or on a connection string passed to each call.
    /// </summary>
    private readonly BuscarBD _buscarBD;

    public BuscarPrc(Motor motor) : base(motor)
    {
        _buscarBD = new BuscarBD(motor);
    }

    /// <summary>
    /// Callers treat a null result as an unknown lookup code and return null themselves.
    /// </summary>
    public async Task<Buscar_MH> SeleccionarAsync(string codBuscar)
    {
        return await _buscarBD.SeleccionarAsync(codBuscar);
    }

    public async Task<BuscarDescripcionResponse> ObtenerDescripcionAsyncAPI(BuscarDescripcionRequest buscarDescripcion)
    {
        // A blank value returns an empty description before any database access, so even an
        // unknown CodBuscar gives "" here rather than null.
        if (string.IsNullOrWhiteSpace(buscarDescripcion.Valor)) return new BuscarDescripcionResponse { Descripcion = "" };

        var buscar = await SeleccionarAsync(buscarDescripcion.CodBuscar);
        if (buscar == null) return null;
        // ObtenerDescripcionAsync loads the same record again; its exceptions, such as a
        // non-numeric value for a numeric code, propagate and skip the API fallback below.
        var respuesta = await ObtenerDescripcionAsync(buscarDescripcion);

        // The API is tried only when the local lookup found nothing or an empty description.
        if (respuesta == null || string.IsNullOrWhiteSpace(respuesta.Descripcion))
        {
            PrestacionEconomicaBD prestacionEconomicaBD = new PrestacionEconomicaBD(Motor);
            // The first entity whose USARAPI is "S" enables the call; with none, the local (null
            // or empty) result is returned.
            var entidad = (await prestacionEconomicaBD.SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");
            if (entidad != null)
            {
                // The API response replaces the local one outright, including when the API gives
                // back null.
                respuesta = await ClienteApiDorlenex.ConsumirApi<BuscarDescripcionResponse, BuscarDescripcionRequest>(
                    MetodosHttpEnum.Post,
                    buscarDescripcion,
                    Motor,
                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUriBuscarDescripcion);
            }
        }
        return respuesta;
    }

    public async Task<BuscarDescripcionResponse> ObtenerDescripcionAsync(BuscarDescripcionRequest buscarDescripcion)
    {
        var buscar = await SeleccionarAsync(buscarDescripcion.CodBuscar);
        if (buscar == null) return null;

        // A null value becomes "" so the numeric check and the quoting below never see null.
        buscarDescripcion.Valor ??= "";
        // Numeric codes are placed into the SQL unquoted, so the value must pass the numeric check
        // first.
        if (buscar.ESCODIGONUMERICO == "S" && !Util.ValidarNumero(buscarDescripcion.Valor)) throw new ApplicationException("El valor ingresado debe ser numérico");

        BDComun BDComun = new BDComun(Motor.Settings);
        // Text codes are upper-cased and single quotes doubled so the value stays one literal,
        // e.g. o'neil becomes 'O''NEIL'; a numeric code such as 15 stays 15.
        var codigo = buscar.ESCODIGONUMERICO == "S" ? buscarDescripcion.Valor : "'" + buscarDescripcion.Valor.ToUpperInvariant().Replace("'", "''") + "'";
        // Upper-casing the text column matches the upper-cased value, making the comparison
        // case-insensitive; numeric columns are compared as they are.
        var campoCodigo = buscar.ESCODIGONUMERICO == "S" ? buscar.CAMPOCODIGO : BDComun.ConvertToUpper(buscar.CAMPOCODIGO);

        // The code column is converted to character form so CODIGO comes back as text whatever its
        // type in TABLA.
        var consulta = $"SELECT {BDComun.ConvertToChar(buscar.CAMPOCODIGO)} CODIGO, {buscar.CAMPODESCRIPCION} DESCRIPCION" +
                       $" FROM {buscar.TABLA} WHERE {campoCodigo} = {codigo}";
        if (!Util.EsConsultaValida(consulta))
        {
            throw new ApplicationException($"La consulta configurada para el buscador '{buscar.CODBUSCAR}' no es válida");
        }

        // A connection code on the record takes precedence; the first row's DESCRIPCION is read
        // from a dictionary, and no row gives "".
        if (!string.IsNullOrWhiteSpace(buscar.CODCONEXION))
        {
            var cadenaConexion = Conexion.ObtenerCadenaConexionXConexion(Motor, buscar.CODCONEXION);
            var dic = await _buscarBD.Buscar(consulta, cadenaConexion);
            return new BuscarDescripcionResponse { Descripcion = dic?["DESCRIPCION"]?.ToString() ?? string.Empty };
        }

        // When ENTPEN holds an entity code, the query is tried first on that entity's connection;
        // a non-numeric setting makes decimal.Parse throw into the catch below.
        var codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
        if (!string.IsNullOrWhiteSpace(codEntidadPens))
        {
            try
            {
                var cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                var bd = new BuscarBD(Motor, cadenaConexionPensionados);
                var dic = await bd.Buscar(consulta, cadenaConexionPensionados);
                // Only a found row returns here; no row falls through to the default connection.
                if (dic != null) return new BuscarDescripcionResponse { Descripcion = dic?["DESCRIPCION"]?.ToString() ?? string.Empty };
            }
            catch (Exception)
            {
                // Errors are swallowed and the default connection is tried unless ENTPENERR is
                // "S", in which case the original exception is rethrown.
                var verError = Motor.LeerConfiguracion2("ENTPENERR", "N");
                if (verError == "S") throw;
            }
        }

        // The default connection returns a typed row, so DESCRIPCION is read as a property rather
        // than a dictionary key.
        var resultado = await _buscarBD.Buscar(consulta);
        return new BuscarDescripcionResponse { Descripcion = resultado?.DESCRIPCION ?? string.Empty };
    }
    /// <summary>
    /// Wraps a stored query (CONSULTA) as a subquery and filters it by the parameter's code column.
    /// </summary>
    public async Task<BuscarDescripcionConsultaParametroResponse> ObtenerDescripcionConsultaParametro(BuscarDescripcionConsultaParametroRequest buscarDescripcion)
    {
        var consultaParametro = await _buscarBD.SeleccionarConsultaParametro(buscarDescripcion.CodConsulta, buscarDescripcion.CodParametro);
        if (consultaParametro == null) return null;

        buscarDescripcion.Valor ??= "";
        // TIPODATO "N" marks a numeric code, which goes into the SQL unquoted like in
        // ObtenerDescripcionAsync.
        if (consultaParametro.TIPODATO == "N" && !Util.ValidarNumero(buscarDescripcion.Valor))
            throw new ApplicationException("El valor ingresado debe ser numérico");

        BDComun BDComun = new BDComun(Motor.Settings);
        var codigo = consultaParametro.TIPODATO == "N" ? buscarDescripcion.Valor : "'" + buscarDescripcion.Valor.ToUpperInvariant().Replace("'", "''") + "'";
        var campoCodigo = consultaParametro.TIPODATO == "N" ? consultaParametro.CAMPOCODIGO : BDComun.ConvertToUpper(consultaParametro.CAMPOCODIGO);

        // For example, CONSULTA "SELECT A, B FROM X", CAMPOCODIGO A, a text code and Valor "ab"
        // give SELECT * FROM (SELECT A, B FROM X) T WHERE <upper A> = 'AB'.
        var consulta = $"SELECT * FROM ({consultaParametro.CONSULTA}) T WHERE {campoCodigo} = {codigo}";

        // The check here covers the stored CONSULTA text, and it runs before anything is executed.
        if (!Util.EsConsultaValida(consultaParametro.CONSULTA))
        {
            throw new ApplicationException($"La consulta configurada para el buscador no es válida. CodConsulta: {consultaParametro.CODCONSULTA}, CodParametro: {consultaParametro.CODPARAMETRO}");
        }

        string descripcion = "";
        var resultado = await _buscarBD.Buscar2(consulta);
        // No matching row leaves the description as "".
        if (resultado != null)
        {
            // Column names are upper-cased so the CAMPODESCRIPCION lookup ignores the case the
            // database returns; a row without that column throws instead of returning "".
            resultado = resultado.ToDictionary(k => k.Key.ToUpperInvariant(), k => k.Value);
            if (!resultado.ContainsKey(consultaParametro.CAMPODESCRIPCION.ToUpperInvariant()))
            {
                throw new ApplicationException($"La consulta configurada para el buscador debe tener una columna {consultaParametro.CAMPODESCRIPCION.ToUpperInvariant()}. CodConsulta: {consultaParametro.CODCONSULTA}, CodParametro: {consultaParametro.CODPARAMETRO}");
            }
            descripcion = resultado[consultaParametro.CAMPODESCRIPCION.ToUpperInvariant()]?.ToString() ?? string.Empty;
        }

        return new BuscarDescripcionConsultaParametroResponse { Descripcion = descripcion };
    }

    public async Task<List<ResultadoBusqueda_MH>> ObtenerListaAsyncAPI(BuscarListaRequest buscarLista)
    {
        // The record is loaded here to read USARAPI; ObtenerListaAsync loads it again.
        var buscar = await SeleccionarAsync(buscarLista.CodBuscar);
        if (buscar == null) return null;

        List<ResultadoBusqueda_MH> resultadoLista = new List<ResultadoBusqueda_MH>();

        var lista = await ObtenerListaAsync(buscarLista);
        if (lista != null && lista.Any()) resultadoLista.AddRange(lista);
        // The API is called only when both this record and some entity have USARAPI set to "S",
        // and its rows are appended after the local ones.
        if (buscar.USARAPI == "S")
        {
            PrestacionEconomicaBD prestacionEconomicaBD = new PrestacionEconomicaBD(Motor);
            var entidad = (await prestacionEconomicaBD.SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");
            if (entidad != null)
            {
                lista = await ClienteApiDorlenex.ConsumirApi<List<ResultadoBusqueda_MH>, BuscarListaRequest>(
                    MetodosHttpEnum.Post,
                    buscarLista,
                    Motor,
                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUriBuscarLista);
                if (lista != null && lista.Any()) resultadoLista.AddRange(lista);
            }
        }
        // Distinct drops entries equal under ResultadoBusqueda_MH's equality; when both sources
        // are empty the result is an empty list, not null.
        return resultadoLista.Distinct().ToList();
    }

    public async Task<List<ResultadoBusqueda_MH>> ObtenerListaAsync(BuscarListaRequest buscarListaRequest)
    {
        var buscar = await SeleccionarAsync(buscarListaRequest.CodBuscar);
        if (buscar == null) return null;

        BDComun BDComun = new BDComun(Motor.Settings);

        buscarListaRequest.TextoABuscar ??= "";

        // Matches the text anywhere in the upper-cased description and keeps at most 200 rows
        // through ROWNUM; empty text turns into LIKE '%%', which matches every non-null
        // description.
        var consulta = $"SELECT * FROM (" +
                       $" SELECT {BDComun.ConvertToChar(buscar.CAMPOCODIGO)} CODIGO, {buscar.CAMPODESCRIPCION} DESCRIPCION" +
                       $" FROM {buscar.TABLA} WHERE {BDComun.ConvertToUpper(buscar.CAMPODESCRIPCION)} LIKE '%{buscarListaRequest.TextoABuscar.ToUpperInvariant().Replace("'", "''")}%'" +
                       $") T WHERE ROWNUM <= 200";
        if (!Util.EsConsultaValida(consulta))
        {
            throw new ApplicationException($"La consulta configurada para el buscador '{buscar.CODBUSCAR}' no es válida");
        }

        // Rows from a record-specific connection come back as dictionaries and are mapped by the
        // CODIGO and DESCRIPCION aliases; no rows gives null.
        if (!string.IsNullOrWhiteSpace(buscar.CODCONEXION))
        {
            var cadenaConexion = Conexion.ObtenerCadenaConexionXConexion(Motor, buscar.CODCONEXION);
            var lista = await _buscarBD.BuscarLista(consulta, cadenaConexion);
            if (lista == null || !lista.Any()) return null;
            return lista.Select(x => new ResultadoBusqueda_MH { CODIGO = x["CODIGO"].ToString(), DESCRIPCION = x["DESCRIPCION"].ToString() }).ToList();
        }

        var resultado = await _buscarBD.BuscarLista(consulta);
        return resultado;
    }

    public async Task<List<ResultadoBusqueda_MH>> ObtenerListaConsultaParametro(BuscarListaConsultaParametroRequest buscarListaRequest)
    {
        var consultaParametro = await _buscarBD.SeleccionarConsultaParametro(buscarListaRequest.CodConsulta, buscarListaRequest.CodParametro);
        if (consultaParametro == null) return null;

        buscarListaRequest.TextoABuscar ??= "";

        // The description filter wraps the stored query, and the outer T2 level caps the result at
        // 200 rows.
        var consulta = $"SELECT * FROM (SELECT * FROM ({consultaParametro.CONSULTA}) T WHERE UPPER({consultaParametro.CAMPODESCRIPCION}) LIKE '%{buscarListaRequest.TextoABuscar.ToUpperInvariant().Replace("'", "''")}%') T2 WHERE ROWNUM <= 200";

        if (!Util.EsConsultaValida(consulta))
        {
            throw new ApplicationException($"La consulta configurada para el buscador no es válida. CodConsulta: {consultaParametro.CODCONSULTA}, CodParametro: {consultaParametro.CODPARAMETRO}");
        }

        var resultadoLista = await _buscarBD.BuscarLista2(consulta);
        var resultadoBusqueda = new List<ResultadoBusqueda_MH>();
        for (int i = 0; i < resultadoLista.Count; i++)
        {
            var resultadoItem = resultadoLista[i];
            // Keys are upper-cased per row so both configured columns are found regardless of
            // case; a row missing either one throws.
            resultadoItem = resultadoItem.ToDictionary(k => k.Key.ToUpperInvariant(), k => k.Value);
            if (!resultadoItem.ContainsKey(consultaParametro.CAMPOCODIGO.ToUpperInvariant())
                || !resultadoItem.ContainsKey(consultaParametro.CAMPODESCRIPCION.ToUpperInvariant()))
            {
                throw new ApplicationException($"La consulta configurada para el buscador debe tener una columna {consultaParametro.CAMPOCODIGO.ToUpperInvariant()} y una columna {consultaParametro.CAMPODESCRIPCION.ToUpperInvariant()}. CodConsulta: {consultaParametro.CODCONSULTA}, CodParametro: {consultaParametro.CODPARAMETRO}");
            }

            // Null values are replaced by "ND" plus the row index, so a null code in the third row
            // becomes ND2.
            resultadoBusqueda.Add(new ResultadoBusqueda_MH
            {
                CODIGO = resultadoItem[consultaParametro.CAMPOCODIGO.ToUpperInvariant()]?.ToString() ?? $"ND{i}",
                DESCRIPCION = resultadoItem[consultaParametro.CAMPODESCRIPCION.ToUpperInvariant()]?.ToString() ?? $"ND{i}",
            });
        }
        return resultadoBusqueda;
    }

    public async Task<List<ResultadoBusquedaEmpleado>> ObtenerListaEmpleadoAsync(BuscarListaRequest buscarListaRequest)
    {
        var buscar = await SeleccionarAsync(buscarListaRequest.CodBuscar);
        if (buscar == null) return null;
        BDComun BDComun = new BDComun(Motor.Settings);

        // Builds the full name as both surnames then both given names, trimmed, with NVL turning
        // nulls into empty strings; DISTINCT drops repeated rows.
        var consulta =
            "SELECT DISTINCT *  FROM (SELECT PE.CODTIPODOCUMENTO, TD.TIPODOCUMENTO, PE.NUMDOCUMENTO, PE.CODEMPLEADO, " +
            " TRIM (TRIM (TRIM (NVL (APELLIDO1, '')) || ' ' || TRIM (NVL (APELLIDO2, ''))) || ' '" +
            " || TRIM (TRIM (NVL (NOMBRE1, '')) || ' ' || TRIM (NVL (NOMBRE2, '')))) EMPLEADO " +
            " FROM    PRESTACIONINFO_TPE PE" +
            " INNER JOIN TIPODOCUMENTO_TPP TD" +
            " ON TD.CODTIPODOCUMENTO = PE.CODTIPODOCUMENTO) dat ";
        // Without search text no WHERE is added and no row limit applies; otherwise the text is
        // matched against document type, number, employee code and full name.
        if (!string.IsNullOrEmpty(buscarListaRequest.TextoABuscar))
        {
            var textoABuscar = buscarListaRequest.TextoABuscar.ToUpperInvariant().Replace("'", "''");
            consulta += " WHERE UPPER(dat.TIPODOCUMENTO) LIKE '%" + textoABuscar + "%'" +
                " OR UPPER(dat.NUMDOCUMENTO) LIKE '%" + textoABuscar + "%'" +
                " OR UPPER(dat.CODEMPLEADO) LIKE '%" + textoABuscar + "%'" +
                " OR UPPER(dat.EMPLEADO) LIKE '%" + textoABuscar + "%' ";
        }

        if (!Util.EsConsultaValida(consulta))
        {
            throw new ApplicationException($"La consulta configurada para el buscador empleado no es válida");
        }

        var cadenaConexion = Conexion.ObtenerCadenaConexionXConexion(Motor, buscar.CODCONEXION);
        var lista = await _buscarBD.BuscarLista(consulta, cadenaConexion);
        if (lista == null || !lista.Any()) return null;
        // Code columns are parsed with decimal.Parse, so a non-numeric value in the results
        // throws.
        return lista.Select(x => new ResultadoBusquedaEmpleado
        {
            CODTIPODOCUMENTO = decimal.Parse(x["CODTIPODOCUMENTO"].ToString()),
            DESCTIPODOCUMENTO = x["TIPODOCUMENTO"].ToString(),
            NUMERODOCUMENTO = x["NUMDOCUMENTO"].ToString(),
            CODEMPLEADO = decimal.Parse(x["CODEMPLEADO"].ToString()),
            NOMBRECOMPLETO = x["EMPLEADO"].ToString()
        }).ToList();
    }

    public async Task<ResultadoBusquedaEmpleado> ObtenerEmpleadoAsync(BuscarDescripcionEmpleadoRequest buscarRequest)
    {
        var buscar = await SeleccionarAsync(buscarRequest.CodBuscar);
        if (buscar == null) return null;
        BDComun BDComun = new BDComun(Motor.Settings);

        // The document type goes into the SQL unquoted, so its invariant-culture text must pass
        // the numeric check.
        var tipo = Convert.ToString(buscarRequest.Tipo, CultureInfo.InvariantCulture) ?? "";
        if (!Util.ValidarNumero(tipo)) throw new ApplicationException("El tipo de documento debe ser numérico");

        string consulta = "";
        // AFILIADOTO searches the affiliate table, whose columns are NUMERODOCUMENTO and
        // CODAFILIADO; any other code searches PRESTACIONINFO_TPE with NUMDOCUMENTO and
        // CODEMPLEADO.
        if (buscarRequest.CodBuscar == "AFILIADOTO")
            consulta =
                $" SELECT A.CODTIPODOCUMENTO, TD.TIPODOCUMENTO, A.NUMERODOCUMENTO, A.CODAFILIADO, " +
                $" TRIM (TRIM (TRIM (NVL (APELLIDO1, '')) || ' ' || TRIM (NVL (APELLIDO2, ''))) || ' '" +
                $" || TRIM (TRIM (NVL (NOMBRE1, '')) || ' ' || TRIM (NVL (NOMBRE2, '')))) EMPLEADO " +
                $" FROM    AFILIADO_TFM A" +
                $" INNER JOIN TIPODOCUMENTO_TPP TD" +
                $" ON TD.CODTIPODOCUMENTO = A.CODTIPODOCUMENTO " +
                $"WHERE UPPER(A.CODTIPODOCUMENTO) = {tipo} " +
                $"AND UPPER(A.NUMERODOCUMENTO) = '{buscarRequest.Valor.ToUpperInvariant().Replace("'", "''")}' ";
        else consulta =
            $"SELECT DISTINCT * " +
            $" FROM (SELECT PE.CODTIPODOCUMENTO, TD.TIPODOCUMENTO, PE.NUMDOCUMENTO, PE.CODEMPLEADO, " +
            $" TRIM (TRIM (TRIM (NVL (APELLIDO1, '')) || ' ' || TRIM (NVL (APELLIDO2, ''))) || ' '" +
            $" || TRIM (TRIM (NVL (NOMBRE1, '')) || ' ' || TRIM (NVL (NOMBRE2, '')))) EMPLEADO " +
            $" FROM    PRESTACIONINFO_TPE PE" +
            $" INNER JOIN TIPODOCUMENTO_TPP TD" +
            $" ON TD.CODTIPODOCUMENTO = PE.CODTIPODOCUMENTO) dat " +
                $"WHERE UPPER(dat.CODTIPODOCUMENTO) = {tipo} " +
                $"AND UPPER(dat.NUMDOCUMENTO) = '{buscarRequest.Valor.ToUpperInvariant().Replace("'", "''")}' ";

        if (!Util.EsConsultaValida(consulta))
        {
            throw new ApplicationException($"La consulta configurada para el buscador empleado no es válida");
        }

        var cadenaConexion = Conexion.ObtenerCadenaConexionXConexion(Motor, buscar.CODCONEXION);
        var lista = await _buscarBD.BuscarLista(consulta, cadenaConexion);
        // No match gives null; with several matches only the first row is returned.
        if (lista == null || !lista.Any()) return null;
        // The mapping must follow the query branch above, because the two queries name their
        // document-number and code columns differently.
        if (buscarRequest.CodBuscar == "AFILIADOTO")
        {
            return lista.Select(x => new ResultadoBusquedaEmpleado
            {
                CODTIPODOCUMENTO = decimal.Parse(x["CODTIPODOCUMENTO"].ToString()),
                DESCTIPODOCUMENTO = x["TIPODOCUMENTO"].ToString(),
                NUMERODOCUMENTO = x["NUMERODOCUMENTO"].ToString(),
                CODEMPLEADO = decimal.Parse(x["CODAFILIADO"].ToString()),
                NOMBRECOMPLETO = x["EMPLEADO"].ToString()
            }).FirstOrDefault();

        }
        return lista.Select(x => new ResultadoBusquedaEmpleado
        {
            CODTIPODOCUMENTO = decimal.Parse(x["CODTIPODOCUMENTO"].ToString()),
            DESCTIPODOCUMENTO = x["TIPODOCUMENTO"].ToString(),
            NUMERODOCUMENTO = x["NUMDOCUMENTO"].ToString(),
            CODEMPLEADO = decimal.Parse(x["CODEMPLEADO"].ToString()),
            NOMBRECOMPLETO = x["EMPLEADO"].ToString()
        }).FirstOrDefault();
    }
}
