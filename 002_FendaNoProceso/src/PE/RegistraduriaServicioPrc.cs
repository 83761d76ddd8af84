/*
 * Queries the national registry web service for the status of identity documents and writes the
 * returned status codes back to the database. It works either for one document or in bulk for the
 * people tied to a set of benefit claims. Bulk requests arrive as "claim*entity" strings and are
 * grouped by entity; each group is then either forwarded to an external API or processed locally,
 * depending on the entity's flag. Local processing first loads the document numbers of claimants,
 * beneficiaries and representatives. It then queries the registry for all of them concurrently,
 * and only after every answer arrives writes the codes through RegistraduriaBD or
 * PrestacionEconomicaPrc. The endpoint and credentials are read once in the constructor and shared
 * by every call.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    public class RegistraduriaServicioPrc : BasePrc
    {
        /// <summary>
        /// Base URL; the endpoint name is appended to it directly, so the value must end with a
        /// slash.
        /// </summary>
        private readonly string _apiUrl;
        private readonly string _usuario;
        private readonly string _password;
        private readonly HttpClient _httpClient;
        private readonly RegistraduriaBD _registraduriaBD;
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;

        public RegistraduriaServicioPrc(Motor motor) : base(motor)
        {
            // The settings value takes precedence; the configuration key is read only when the
            // setting is blank or whitespace.
            _apiUrl = Motor.Settings.ClienteHttpConfig.ApiRegistraduria;
            if (string.IsNullOrWhiteSpace(_apiUrl))
            {
                _apiUrl = Motor.LeerConfiguracion2("RNEC_API", "https://ws-registraduria.example/api/registraduria/");
            }
            _usuario = Motor.LeerConfiguracion2("RNEC_USUARIO", "registraduria");
            _password = Motor.LeerConfiguracion2("RNEC_CONTRASENA", "CAMBIAR_CONTRASENA");
            _registraduriaBD = new RegistraduriaBD(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            // ServicePointManager settings are static, so this changes the protocol for the whole
            // process, not just for this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; // Usa TLS 1.2, que es compatible
            // One HttpClient per instance, shared by every concurrent request that
            // ConsultarRegistraduriaAsync starts.
            _httpClient = new HttpClient();
        }

        // Consulta la Registraduria de manera individual
        public async Task<RespuestaRegistraduria_M> ConsultaRegistraduriaIndividual(string numeroDocumento, bool validarFallecido = true, bool validarExistencia = true)
        {
            // Posts user, password and document number as JSON to the base URL plus "individual".
            // A non-success status raises HttpRequestException, which the first catch turns into a
            // generic connection message.
            try
            {
                var credenciales = new { usuario = _usuario, contrasena = _password, numeroDocumento = numeroDocumento };
                var data = JsonConvert.SerializeObject(credenciales);

                var content = new StringContent(data, Encoding.UTF8, "application/json");

                var respuesta = await _httpClient.PostAsync(_apiUrl + $"individual", content);
                respuesta.EnsureSuccessStatusCode();

                var respuestaData = await respuesta.Content.ReadAsStringAsync();

                // The service answers with a JSON array, and only its first element is used. An
                // empty array makes the indexing throw IndexOutOfRangeException, which neither
                // catch clause handles.
                RespuestaRegistraduria_M? modeloRespuesta = JsonConvert.DeserializeObject<RespuestaRegistraduria_M[]>(respuestaData)[0];

                // Throws ApplicationException when the flags require it; the second catch rethrows
                // it, keeping only its message.
                ValidacionRespuesta(modeloRespuesta, validarFallecido, validarExistencia);

                return modeloRespuesta;
            }
            catch (HttpRequestException)
            {
                // Network failures and non-success statuses both end here, and the original
                // exception detail is not carried over.
                throw new ApplicationException($"No se pudo conectar con el servicio de la Registraduria. ");
            }
            catch (ApplicationException ex)
            {
                throw new ApplicationException($"{ex.Message}");
            }
        }

        /// <summary>
        /// The flags decide which checks run. With both false, as ConsultarRegistraduriaAsync
        /// passes them, the person's status never causes a rejection.
        /// </summary>
        private void ValidacionRespuesta(RespuestaRegistraduria_M data, bool validarFallecido, bool validarExistencia)
        {
            // Each setting is a comma-separated list of numeric codes, so "21,23" becomes [21,
            // 23]. A non-numeric entry makes decimal.Parse throw FormatException.
            decimal[] fallecidos = Motor.LeerConfiguracion2("RNEC_COD_FALLECIDO", "21").Split(",").Select(decimal.Parse).ToArray();
            decimal[] vigentes = Motor.LeerConfiguracion2("RNEC_COD_VIGENTE", "0").Split(",").Select(decimal.Parse).ToArray();
            decimal[] cancelados = Motor.LeerConfiguracion2("RNEC_COD_CANCELADO", "22").Split(",").Select(decimal.Parse).ToArray();

            // A missing person is recognised by the literal string "null" in EstadoCedula, not by
            // a null reference.
            if (data.EstadoCedula == "null" && validarExistencia)
                throw new ApplicationException($"Error: No existe una persona con el numero de documento digitado en la registraduria.");

            // If validarExistencia is false but validarFallecido is true, a "null" state reaches
            // decimal.Parse below and throws FormatException.
            if (validarFallecido)
            {
                // Either a non-empty death date or a status listed as deceased counts as deceased.
                // With the default settings, status "21" is rejected here and "22" by the next
                // check.
                if (data.FechaDefuncion != "" || fallecidos.Contains(decimal.Parse(data.EstadoCedula)))
                    throw new ApplicationException($"Error: La persona con este numero de documento se encuentra en estado de fallecido.");

                if (cancelados.Contains(decimal.Parse(data.EstadoCedula)))
                    throw new ApplicationException($"Error: La persona con este numero de documento se encuentra en estado de cancelado.");
            }
        }

        /// <summary>
        /// Actualiza el estado de los documentos en las prestaciones economicas.
        /// </summary>
        /// <param name="prestaciones">codPrestaciones</param>
        public async Task ActualizarConsultaPrestaciones(string[] prestaciones, EnumTipoPrestacionConsulta tipPrestacion)
        {
            // Permission is checked before any parsing or remote call, against the role named in
            // the message.
            UsuarioBD usuarioBD = new UsuarioBD(Motor);
            bool tieneRol = await usuarioBD.TieneRol(Motor.Usuario, "RegistraduriaPEConsultar");
            if (!tieneRol)
                throw new ApplicationException("No tiene permisos para realizar esta acción. Rol: RegistraduriaPEConsultar.");

            // Each entry is "claim*entity": ["101*5", "102*5", "103*7"] yields entity 5 with [101,
            // 102] and entity 7 with [103]. An entry without '*' throws IndexOutOfRangeException,
            // and a non-numeric entity throws FormatException, both before any query runs.
            List<PrestacionesPorEntidadRegistraduria_M> prestacionesPorEntidad = prestaciones
                .Select(cadena =>
                {
                    var partes = cadena.Split('*');
                    return new
                    {
                        CodPrestacion = partes[0],
                        CodEntidad = decimal.Parse(partes[1])
                    };
                })
                .GroupBy(d => d.CodEntidad)
                .Select(grupo => new PrestacionesPorEntidadRegistraduria_M
                {
                    CodEntidad = grupo.Key,
                    prestaciones = grupo.Select(prestacion => prestacion.CodPrestacion).ToArray()
                })
                .ToList();

            // Groups are processed one after another. If one throws, later groups are skipped and
            // earlier ones stay done.
            foreach (PrestacionesPorEntidadRegistraduria_M prestacionPorEntidad in prestacionesPorEntidad)
            {
                // The entity flag decides who does the work: the external API receives the whole
                // group and claim type, otherwise this process queries the registry itself.
                bool usaApi = await UsarApi(prestacionPorEntidad.CodEntidad);

                if (usaApi)
                {
                    var modelo = new PrestacionesConsultarApi_M
                    {
                        Pretaciones = prestacionPorEntidad.prestaciones,
                        TipoPrestacion = tipPrestacion
                    };

                    await ClienteApiDorlenex.ConsumirApiConfigurada<Task, PrestacionesConsultarApi_M>(MetodosHttpEnum.Post, modelo, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIRNEC_BOG");
                }
                else
                {
                    await ConsultarPrestacionesPorTipoPrestacion(prestacionPorEntidad.prestaciones, tipPrestacion);
                }
            }
        }

        /// <summary>
        /// Dispatches to the update for each claim type; a type not listed falls to default and
        /// does nothing.
        /// </summary>
        public async Task ConsultarPrestacionesPorTipoPrestacion(string[] prestaciones, EnumTipoPrestacionConsulta tipoPrestacion)
        {
            switch (tipoPrestacion)
            {
                case EnumTipoPrestacionConsulta.Pension:
                    await ActualizarConsultaPrestacionPension(prestaciones);
                    break;
                case EnumTipoPrestacionConsulta.Auxilio:
                    await ActualizarConsultaPrestacionAuxilio(prestaciones);
                    break;
                case EnumTipoPrestacionConsulta.OtrosTramites:
                    await ActualizarConsultaPrestacionOT(prestaciones);
                    break;
                case EnumTipoPrestacionConsulta.Cesantias:
                    await ActualizarConsultaPrestacionCesantias(prestaciones);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unlike the other types, severance claims have no representative list. Their
        /// beneficiaries are also read and written through PrestacionEconomicaPrc instead of
        /// RegistraduriaBD.
        /// </summary>
        private async Task ActualizarConsultaPrestacionCesantias(string[] prestaciones)
        {
            List<ActualizarConsultaPrestacion> cedulasConsultar = _registraduriaBD.ObtenerCedulasPrestacionCesantias(prestaciones);
            List<ActualizarConsultaPrestacion> cedulasBeneficiarios = await _prestacionEconomicaPrc.ObtenerCedulasBeneficiarios(prestaciones);
            List<ActualizarConsultaPrestacion> docentesActualizar = await ConsultarRegistraduriaAsync(cedulasConsultar);
            List<ActualizarConsultaPrestacion> beneficiariosActualizar = await ConsultarRegistraduriaAsync(cedulasBeneficiarios);

            // Writes happen only after every registry query has returned, so a failed query leaves
            // this call's records unchanged.
            _registraduriaBD.ActualizarConsultaCesantias(docentesActualizar);
            await _prestacionEconomicaPrc.ActualizarRegistraduriaBeneficiarios(beneficiariosActualizar);
        }

        /// <summary>
        /// Claimants, beneficiaries and representatives are loaded first, then queried, then
        /// written. Beneficiaries and representatives go through the same write call, each tagged
        /// with the pension type.
        /// </summary>
        private async Task ActualizarConsultaPrestacionPension(string[] prestaciones)
        {
            List<ActualizarConsultaPrestacion> cedulasConsultar = _registraduriaBD.ObtenerCedulasPrestacion(prestaciones);
            List<ActualizarConsultaPrestacion> cedulasBeneficiarios = _registraduriaBD.ObtenerCedulasPensionBeneficiarios(prestaciones);
            List<ActualizarConsultaPrestacion> cedulasRepresentantes = _registraduriaBD.ObtenerCedulasPensionRepresentantes(prestaciones);

            List<ActualizarConsultaPrestacion> docentesActualizar = await ConsultarRegistraduriaAsync(cedulasConsultar);
            List<ActualizarConsultaPrestacion> beneficiariosActualizar = await ConsultarRegistraduriaAsync(cedulasBeneficiarios);
            List<ActualizarConsultaPrestacion> representantesActualizar = await ConsultarRegistraduriaAsync(cedulasRepresentantes);

            _registraduriaBD.ActualizarConsultaPrestacion(docentesActualizar);
            _registraduriaBD.ActualizarBeneficiarioSeleccion(beneficiariosActualizar, EnumTipoPrestacionConsulta.Pension);
            _registraduriaBD.ActualizarBeneficiarioSeleccion(representantesActualizar, EnumTipoPrestacionConsulta.Pension);
        }

        /// <summary>
        /// Same sequence as for pensions, using the aid-specific beneficiary and representative
        /// queries.
        /// </summary>
        private async Task ActualizarConsultaPrestacionAuxilio(string[] prestaciones)
        {
            List<ActualizarConsultaPrestacion> cedulasConsultar = _registraduriaBD.ObtenerCedulasPrestacion(prestaciones);
            List<ActualizarConsultaPrestacion> cedulasBeneficiarios = _registraduriaBD.ObtenerCedulasAuxiliosBeneficiarios(prestaciones);
            List<ActualizarConsultaPrestacion> cedulasRepresentantes = _registraduriaBD.ObtenerCedulasAuxiliosRepresentates(prestaciones);

            List<ActualizarConsultaPrestacion> docentesActualizar = await ConsultarRegistraduriaAsync(cedulasConsultar);
            List<ActualizarConsultaPrestacion> beneficiariosActualizar = await ConsultarRegistraduriaAsync(cedulasBeneficiarios);
            List<ActualizarConsultaPrestacion> representantesActualizar = await ConsultarRegistraduriaAsync(cedulasRepresentantes);

            _registraduriaBD.ActualizarConsultaPrestacion(docentesActualizar);
            _registraduriaBD.ActualizarBeneficiarioSeleccion(beneficiariosActualizar, EnumTipoPrestacionConsulta.Auxilio);
            _registraduriaBD.ActualizarBeneficiarioSeleccion(representantesActualizar, EnumTipoPrestacionConsulta.Auxilio);
        }

        /// <summary>
        /// Same sequence for other procedures, with their own beneficiary and representative
        /// queries.
        /// </summary>
        private async Task ActualizarConsultaPrestacionOT(string[] prestaciones)
        {
            List<ActualizarConsultaPrestacion> cedulasConsultar = _registraduriaBD.ObtenerCedulasPrestacion(prestaciones);
            List<ActualizarConsultaPrestacion> cedulasBeneficiarios = _registraduriaBD.ObtenerCedulasOTBeneficiarios(prestaciones);
            List<ActualizarConsultaPrestacion> cedulasRepresentantes = _registraduriaBD.ObtenerCedulasOTRepresentantes(prestaciones);

            List<ActualizarConsultaPrestacion> docentesActualizar = await ConsultarRegistraduriaAsync(cedulasConsultar);
            List<ActualizarConsultaPrestacion> beneficiariosActualizar = await ConsultarRegistraduriaAsync(cedulasBeneficiarios);
            List<ActualizarConsultaPrestacion> representantesActualizar = await ConsultarRegistraduriaAsync(cedulasRepresentantes);

            _registraduriaBD.ActualizarConsultaPrestacion(docentesActualizar);
            _registraduriaBD.ActualizarBeneficiarioSeleccion(beneficiariosActualizar, EnumTipoPrestacionConsulta.OtrosTramites);
            _registraduriaBD.ActualizarBeneficiarioSeleccion(representantesActualizar, EnumTipoPrestacionConsulta.OtrosTramites);
        }

        /// <summary>
        /// Starts one registry request per record at once, with no limit on concurrency, and waits
        /// for all of them. Task.WhenAll keeps input order, so result i matches record i. An empty
        /// list yields an empty list, and if any request fails the awaited WhenAll throws and
        /// nothing is returned.
        /// </summary>
        private async Task<List<ActualizarConsultaPrestacion>> ConsultarRegistraduriaAsync(List<ActualizarConsultaPrestacion> cedulas)
        {
            ActualizarConsultaPrestacion[] consultas = await Task.WhenAll(
                cedulas.Select(async (ActualizarConsultaPrestacion consulta) =>
                {
                    // Both checks are off, so deceased, cancelled or unknown people are still
                    // returned with their status code instead of aborting the batch.
                    var respuestaRegistraduria = await ConsultaRegistraduriaIndividual(consulta.NumeroDocumento, validarFallecido: false, validarExistencia: false);
                    // Builds a new record that copies the identifying fields and adds only the
                    // returned status as CodEstadoDocumento.
                    return new ActualizarConsultaPrestacion
                    {
                        CodPrestacion = consulta.CodPrestacion,
                        CodEstadoDocumento = respuestaRegistraduria.EstadoCedula,
                        NumeroDocumento = consulta.NumeroDocumento,
                        EsRepresentante = consulta.EsRepresentante,
                        NumeroDocumentoBeneficiario = consulta.NumeroDocumentoBeneficiario
                    };
                })
            );

            return consultas.ToList();
        }

        /// <summary>
        /// Only the exact value "S" enables the API path; any other value, including lowercase "s",
        /// keeps processing local.
        /// </summary>
        public async Task<bool> UsarApi(decimal codEntidad)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            Entidad_MH entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
            return entidad.USARAPI == "S";
        }
    }
}
