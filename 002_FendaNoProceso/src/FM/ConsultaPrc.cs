/*
 * Loads a stored query definition with its input parameters for display, and queues a run of that
 * query as a request record. CargarConsultaEjecutar reads the query and its parameters through
 * ConsultaBD. It checks each parameter's control type, data type and default, and builds option
 * lists either from the parameter's own query or from pipe-separated codes and descriptions.
 * EjecutarConsulta reads the query again and turns each submitted value into a literal keyed by a
 * placeholder of the form "@p{code}@". It packs those literals and the chosen entities as JSON
 * into a request inserted through PeticionPrc.InsertarAFM. Both paths reject query text containing
 * data-changing keywords through EsConsultaNoValida.
 */
using System.Linq;
using System.Threading.Tasks;

using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;

using Newtonsoft.Json;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Holds no state beyond the data-access object built from the Motor passed to the constructor.
    /// </summary>
    public class ConsultaPrc : BasePrc
    {
        /// <summary>
        /// Created once per instance and shared by every method for all reads of queries,
        /// parameters and option lists.
        /// </summary>
        private readonly FendaNo.BD.FM.ConsultaBD _consultaBD;

        public ConsultaPrc(Motor motor) : base(motor)
        {
            this._consultaBD = new FendaNo.BD.FM.ConsultaBD(motor);
        }

        public async Task<List<ConsultaFiltroItem>> CargarFiltro(ConsultaFiltro modelo)
        {
            return await this._consultaBD.CargarFiltro(modelo);
        }

        public async Task<List<ConsultaParametro_MFM>> SeleccionarParametros(decimal codConsulta)
        {
            return await this._consultaBD.SeleccionarParametros(codConsulta);
        }

        /// <summary>
        /// Throws ApplicationException when the query is missing or any parameter fails a check, so
        /// the caller gets either a fully validated model or nothing.
        /// </summary>
        public async Task<ConsultaEjecutar> CargarConsultaEjecutar(decimal codConsulta)
        {
            Consulta_MFM? consulta = await this._consultaBD.Seleccionar(codConsulta);
            if (consulta == null) throw new ApplicationException($"No se encontró la consulta con identificador {codConsulta}");

            ConsultaEjecutar modelo = new ConsultaEjecutar
            {
                CodConsulta = codConsulta,
                CodConsultaOrigen = consulta.CODCONSULTAORIGEN,
            };

            // When the data layer returns null, ParametroLista is left unset rather than empty,
            // and the model carries only the two codes.
            List<ConsultaParametro_MFM>? lista = await this._consultaBD.SeleccionarParametros(codConsulta);

            if (lista != null)
            {
                modelo.ParametroLista = new List<ConsultaParametro>();

                // Parameters are emitted in ascending ORDEN, so the form shows them in that order.
                foreach (ConsultaParametro_MFM item in lista.OrderBy(x => x.ORDEN))
                {
                    ConsultaParametro parametro = new()
                    {
                        CodParametro = item.CODPARAMETRO,
                        Parametro = item.PARAMETRO,
                        Orden = item.ORDEN,
                        TipoControl = item.TIPOCONTROL,
                        TipoDato = item.TIPODATO,
                        ValorDefecto = item.VALORDEFECTO ?? "",
                        EsOculto = item.ESOCULTO,
                    };

                    // Hidden parameters are never shown, so their value is fixed to the default
                    // here.
                    if (item.ESOCULTO) parametro.Valor = parametro.ValorDefecto;

                    // Accepted control codes; only "L" and "LF" get extra handling below.
                    List<string> tiposControlValidos = new List<string> { "T", "F", "B", "L", "LF" };
                    // Accepted data codes; each has a matching case in EjecutarConsulta.
                    List<string> tiposDatoValidos = new List<string> { "C", "N", "F", "Z" };

                    if (!tiposControlValidos.Contains(item.TIPOCONTROL))
                        throw new ApplicationException("El tipo de control configurado para el parametro '" + item.PARAMETRO + "' no es válido. Tipo: " + item.TIPOCONTROL);

                    if (!tiposDatoValidos.Contains(item.TIPODATO))
                        throw new ApplicationException("El tipo de dato configurado para el parametro '" + item.PARAMETRO + "' no es válido. Tipo: " + item.TIPODATO);

                    // A hidden parameter with a blank default would have no usable value at run
                    // time, so it is refused here.
                    if (item.ESOCULTO && string.IsNullOrWhiteSpace(item.VALORDEFECTO))
                        throw new ApplicationException("El valor por defecto para el parametro '" + item.PARAMETRO + "' no es válido");

                    // The parameter's own query, when present, gets the same keyword check as the
                    // main query.
                    if (!string.IsNullOrWhiteSpace(item.CONSULTA) && EsConsultaNoValida(item.CONSULTA))
                        throw new ApplicationException("La consulta configurada para el parametro '" + item.PARAMETRO + "' no es válida");

                    // "L" fills the option list by running the parameter's query. The first entry
                    // has an empty key so the user must choose a value.
                    if (item.TIPOCONTROL == "L")
                    {
                        parametro.Lista = new Dictionary<string, string>();
                        parametro.Lista.Add("", "(seleccionar)");

                        List<IDictionary<string, object>> resultadoLista = await this._consultaBD.SeleccionarLista(item.CONSULTA);

                        for (int i = 0; i < resultadoLista.Count; i++)
                        {
                            // Column names are uppercased so they match CAMPOCODIGO and
                            // CAMPODESCRIPCION regardless of how the database cases them.
                            resultadoLista[i] = resultadoLista[i].ToDictionary(k => k.Key.ToUpperInvariant(), k => k.Value);

                            if (!resultadoLista[i].ContainsKey(item.CAMPOCODIGO.ToUpperInvariant()) || !resultadoLista[i].ContainsKey(item.CAMPODESCRIPCION.ToUpperInvariant()))
                                throw new ApplicationException($"La consulta configurada para el parametro '{item.PARAMETRO}' debe generar una columna {item.CAMPOCODIGO.ToUpperInvariant()} y una columna {item.CAMPODESCRIPCION.ToUpperInvariant()}");

                            // A null code or description falls back to "ND" plus the row index;
                            // for example, a null code in the third row becomes "ND2". A repeated
                            // code makes Dictionary.Add throw.
                            parametro.Lista.Add(resultadoLista[i][item.CAMPOCODIGO.ToUpperInvariant()]?.ToString() ?? $"ND{i}", resultadoLista[i][item.CAMPODESCRIPCION.ToUpperInvariant()]?.ToString() ?? $"ND{i}");
                        }
                    }

                    // "LF" builds a fixed list from configuration. For example, codes "A|B" with
                    // descriptions "Uno|Dos" give A→Uno and B→Dos.
                    if (item.TIPOCONTROL == "LF")
                    {
                        parametro.Lista = new Dictionary<string, string>();
                        parametro.Lista.Add("", "(seleccionar)");

                        string[] codigoArreglo = item.CAMPOCODIGO.Split('|');
                        string[] descripcionArreglo = item.CAMPODESCRIPCION.Split('|');

                        // Codes and descriptions are paired by position, so both must split into
                        // the same number of parts.
                        if (codigoArreglo.Length != descripcionArreglo.Length)
                            throw new ApplicationException("Los códigos no se corresponden con las descripciones. Parametro: '" + item.PARAMETRO + "'");

                        for (int i = 0; i < codigoArreglo.Length; i++)
                            parametro.Lista.Add(codigoArreglo[i], descripcionArreglo[i]);
                    }

                    modelo.ParametroLista.Add(parametro);
                }
            }

            return modelo;
        }

        /// <summary>
        /// Returns the value produced by InsertarAFM for the queued request; the query is not run
        /// here.
        /// </summary>
        public async Task<decimal> EjecutarConsulta(ConsultaEjecutar modelo)
        {
            Consulta_MFM? consulta = await this._consultaBD.Seleccionar(modelo.CodConsulta);

            if (consulta == null) throw new ApplicationException($"No se encontró la consulta con identificador {modelo.CodConsulta}");

            // The query clauses are joined with spaces so the keyword check sees the whole
            // statement.
            string consultaCompleta = $"{consulta.CAMPOSELECT} {consulta.CAMPOFROM} {consulta.CAMPOWHERE} {consulta.CAMPOORDERBY}";
            if (EsConsultaNoValida(consultaCompleta))
                throw new ApplicationException($"La consulta configurada con identificador {modelo.CodConsulta} no es válida");

            // A query whose origin code is 2 needs at least one entity.
            if (consulta.CODCONSULTAORIGEN == 2 && (modelo.EntidadLista == null || !modelo.EntidadLista.Any()))
                throw new ApplicationException($"Debe seleccionar por lo menos una entidad para este tipo de consulta");

            string entidadListaJson = string.Empty;
            Dictionary<string, string> parametroDiccionario = new();
            string parametroListaJson = string.Empty;

            foreach (ConsultaParametro item in modelo.ParametroLista)
            {
                // Hidden parameters ignore any submitted value and always use their default.
                if (item.EsOculto) item.Valor = item.ValorDefecto;

                if (string.IsNullOrWhiteSpace(item.Valor))
                    throw new ApplicationException("El valor del parametro " + item.Parametro + " es requerido");

                // A data type with no matching case adds no entry. A repeated CodParametro makes
                // Dictionary.Add throw.
                switch (item.TipoDato)
                {
                    case "C":
                        // Text is quoted and any inner quote is doubled, so O'Neil becomes
                        // 'O''Neil'.
                        parametroDiccionario.Add($"@p{item.CodParametro}@", "'" + item.Valor.Replace("'", "''") + "'");
                        break;
                    case "N":
                        if (!Util.ValidarNumero(item.Valor))
                            throw new ApplicationException("El valor del parametro " + item.Parametro + " debe ser númerico");

                        // Numbers are inserted unquoted once ValidarNumero accepts them.
                        parametroDiccionario.Add($"@p{item.CodParametro}@", item.Valor ?? "");
                        break;
                    case "F":
                        // The date picker text is parsed and then formatted by Util for use in a
                        // query.
                        DateTime fecha = Util.ObtenerFechaDataPicker(item.Valor);
                        string fechaCadena = Util.ConvertirAFechaParaQuery(fecha);
                        parametroDiccionario.Add($"@p{item.CodParametro}@", fechaCadena);
                        break;
                    case "Z":
                        // Quotes are doubled but no outer quotes are added, so the value is
                        // spliced into the query text as written.
                        parametroDiccionario.Add($"@p{item.CodParametro}@", (item.Valor ?? "").Replace("'", "''"));
                        break;
                }
            }

            // With no parameters, position 2 carries an empty string instead of "{}".
            if (parametroDiccionario.Count > 0) { parametroListaJson = JsonConvert.SerializeObject(parametroDiccionario); }

            if (modelo.EntidadLista != null && modelo.EntidadLista.Any())
            {
                entidadListaJson = JsonConvert.SerializeObject(modelo.EntidadLista);
            }

            List<PeticionFMParametro> parametros = new List<PeticionFMParametro>();

            // The positions and types follow the parameter order the request's processing class
            // reads back.
            parametros.Add(new PeticionFMParametro { Posicion = 0, Tipo = "N", Valor = modelo.CodConsulta.ToString() });
            parametros.Add(new PeticionFMParametro { Posicion = 1, Tipo = "C", Valor = entidadListaJson });
            parametros.Add(new PeticionFMParametro { Posicion = 2, Tipo = "C", Valor = parametroListaJson });

            PeticionFM peticionFM = new PeticionFM { Parametros = parametros, CterEspeciales = true, ArchivoBase = false, Clase = "ConsultaArchivoPrc" };

            // These pieces build a readable label. For example, query 5, entities 1 and 2, and
            // visible values 10 and X give "ConsultaArchivo(5,Entidades:(1,2),Parametros:(10,X))".
            string peticionEntidadLista = (modelo.EntidadLista != null && modelo.EntidadLista.Any()) ? ",Entidades:(" + string.Join(",", modelo.EntidadLista) + ")" : "";
            string peticionParametroLista = (modelo.ParametroLista != null && modelo.ParametroLista.Any(x => !x.EsOculto)) ? ",Parametros:(" + string.Join(",", modelo.ParametroLista.Where(x => !x.EsOculto).Select(x => x.Valor)) + ")" : "";

            string peticionTexto = $"ConsultaArchivo({modelo.CodConsulta}{peticionEntidadLista}{peticionParametroLista})";

            // The label is cut to its first 150 characters.
            if (peticionTexto.Length > 150)
                peticionTexto = peticionTexto.Substring(0, 150);

            // PARAMXML holds the JSON form of the request, which includes the class name and the
            // three positional parameters.
            FendaNo.Modelo.AH.Peticion_MH peticion = new()
            {
                PETICION = peticionTexto,
                PARAMXML = JsonConvert.SerializeObject(peticionFM),
            };

            // A new PeticionPrc shares this instance's Motor.
            FendaNo.Proceso.AH.PeticionPrc peticionPrc = new FendaNo.Proceso.AH.PeticionPrc(this.Motor);

            return await peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Uppercases the text, then reports true when it contains any of seven keywords followed
        /// by a space.
        /// </summary>
        private bool EsConsultaNoValida(string consulta)
        {
            consulta = consulta.ToUpperInvariant();
            return consulta.Contains("INSERT ") || consulta.Contains("UPDATE ") || consulta.Contains("DELETE ") || consulta.Contains("CREATE ") || consulta.Contains("DROP ") || consulta.Contains("ALTER ") || consulta.Contains("EXEC ");
        }
    }
}
