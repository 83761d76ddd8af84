/*
 * Lists income-and-withholding certificate requests together with their file status, and creates
 * new certificate requests either through the local request queue or through an external API.
 * Requests come from the database for the SED and NominaPensionado contexts and from the API call
 * made with the CIR_API_CARGARPET key. CargarArchivoPeticion then groups them by connection and
 * reads file rows either from the API or from the entity's database, depending on the entity's
 * USARAPI flag. GenerarPeticionReporte picks the parameter layout by person type, uses ValidarApi
 * to decide whether the entity goes through the API, and returns the decimal from whichever path
 * runs.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.PE;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    public class CertificadoIngRetPrc : BasePrc
    {
        private readonly CertificadoIngRetBD _certificadoIngRetBD;
        private readonly PeticionPrc _peticionPrc;

        public CertificadoIngRetPrc(Motor motor) : base(motor)
        {
            _certificadoIngRetBD = new CertificadoIngRetBD(motor);
            _peticionPrc = new PeticionPrc(motor);
        }

        public async Task<List<PeticionArchivoCert_M>> CargarPeticiones()
        {
            return await ObtenerPeticionesConDocumentos();
        }

        /// <summary>
        /// The SED list returned by the database layer is extended in place with the pensioner and
        /// API requests. Once file status is set, the merged list is sorted by FechaIni, newest
        /// first.
        /// </summary>
        private async Task<List<PeticionArchivoCert_M>> ObtenerPeticionesConDocumentos()
        {
            var peticiones = ObtenerPeticionesCertificado(EnumTipoContextoCertIngRet.SED);
            var peticionesPensionado = ObtenerPeticionesCertificado(EnumTipoContextoCertIngRet.NominaPensionado);
            var peticionesApi = await CargarPeticionesApi();
            if (peticionesPensionado.Count > 0) peticiones.AddRange(peticionesPensionado);
            if (peticionesApi.Count > 0) peticiones.AddRange(peticionesApi);
            await CargarArchivoPeticion(peticiones);
            return peticiones.OrderByDescending(x => x.FechaIni).ToList();
        }

        public List<PeticionArchivoCert_M> ObtenerPeticionesCertificado(EnumTipoContextoCertIngRet tipoPersona)
        {
            return _certificadoIngRetBD.CargarPeticiones(tipoPersona);
        }


        /// <summary>
        /// Posts with a null body, passing the ApiDorlenexUrl base address together with the
        /// CIR_API_CARGARPET key.
        /// </summary>
        private async Task<List<PeticionArchivoCert_M>> CargarPeticionesApi()
        {
            return await ClienteApiDorlenex.ConsumirApiConfigurada<List<PeticionArchivoCert_M>, decimal?>(
                MetodosHttpEnum.Post, 
                null, 
                Motor, 
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                "CIR_API_CARGARPET");
        }


        /// <summary>
        /// Mutates the merged requests in place; nothing is loaded for a null or empty list.
        /// </summary>
        private async Task CargarArchivoPeticion(List<PeticionArchivoCert_M> peticiones)
        {
            if (peticiones == null || !peticiones.Any()) return;
            var entidades = _certificadoIngRetBD.CargarEntidades();
            var archivosPeticiones = new List<PeticionArchivo_M>();

            // One file lookup per connection. A group whose connection has no entity is skipped,
            // and its requests keep their current Descargar and Archivo values.
            var peticionesPorConexion = peticiones.GroupBy(p => p.CodConexion);

            foreach (var grupo in peticionesPorConexion)
            {
                var entidad = entidades.FirstOrDefault(e => e.CODCONEXION == grupo.Key);
                if (entidad == null) continue;

                var codigosPeticion = grupo.Select(p => p.CodPeticion).ToList();
                // When USARAPI is S, the group's request codes and the entity code are posted to
                // the API with the CIR_API_OBTPETARC key. Any other value reads the rows from the
                // entity's own database.
                if (entidad.USARAPI == "S")
                {
                    var modelo = new PeticionArchivoConsultaApi
                    {
                        Peticiones = codigosPeticion,
                        CodEntidad = entidad.CODENTIDAD
                    };
                    var archivos = await ClienteApiDorlenex.ConsumirApiConfigurada<List<PeticionArchivo_M>, PeticionArchivoConsultaApi>(
                        MetodosHttpEnum.Post,
                        modelo,
                        Motor, 
                        Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                        "CIR_API_OBTPETARC");
                    archivosPeticiones.AddRange(archivos);
                }
                else
                {
                    archivosPeticiones.AddRange(
                        CargarPeticionesArchivo(codigosPeticion, entidad.CODENTIDAD)
                    );
                }
            }
            foreach (var peticion in peticiones)
            {
                // Only the first matching file row counts; a request with no row stays as it was
                // loaded.
                var archivo = archivosPeticiones.FirstOrDefault(a => a.CODPETICION == peticion.CodPeticion);
                if (archivo == null) continue;

                // State T makes the file downloadable. State E yields an error message and any
                // other state an in-progress message, with Descargar false in both cases.
                if (archivo.ESTADO == "T")
                {
                    peticion.Descargar = true;
                    peticion.Archivo = archivo.ARCHIVO;
                }
                else
                {
                    peticion.Descargar = false;
                    peticion.Archivo = archivo.ESTADO == "E"
                        ? $"Peticion {peticion.CodPeticion} con error. Por favor consulte con su proveedor"
                        : $"Peticion {peticion.CodPeticion} en curso. Espere a que termine el proceso.";
                }
            }
        }

        /// <summary>
        /// Resolves the connection string from the entity code, then queries that connection for
        /// the file rows of the given request codes.
        /// </summary>
        public List<PeticionArchivo_M> CargarPeticionesArchivo(List<decimal> peticiones, decimal codEntidad)
        {
            var cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
            return _certificadoIngRetBD.CargarPeticionesArchivo(peticiones, cadenaConexion);
        }

        public async Task<decimal> GenerarPeticionReporte(CertificadoIngRetFiltroViewModel modelo)
        {
            // TipoPersona must be set, because reading Value on an empty nullable throws
            // InvalidOperationException before any other work runs.
            var tipoPersona = (EnumTipoPersonaFiltroCertIngRet)modelo.TipoPersona.Value;
            // The API check runs before the parameters are built. For any type other than
            // Pensionado and Representante, an unknown entity is therefore reported before an
            // unsupported person type.
            var esApi = ValidarApi(modelo.CodEntidad, tipoPersona);
            var parametros = ConstruirParametrosCertificado(modelo, tipoPersona, out string peticionTexto);
            // The report code is read from the CIR_CODREP setting and parsed as decimal; a
            // non-numeric value makes decimal.Parse throw FormatException.
            var codigoReporte = decimal.Parse(Motor.LeerConfiguracion2("CIR_CODREP", "10650"));
            var peticionFM = new PeticionFM()
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ArchivoCertIngRetPrc"
            };
            var peticion = new Peticion_MH()
            {
                PETICION = peticionTexto,
                PARAMXML = JsonConvert.SerializeObject(peticionFM),
                CODREPORTE = codigoReporte
            };
            // The same Peticion_MH goes to InsertarAFM for entities that do not use the API and is
            // posted to the API otherwise.
            return !esApi ? await _peticionPrc.InsertarAFM(peticion) : await GenerarPeticionPorApi(peticion);
        }

        /// <summary>
        /// Rewraps any API failure in a new exception with a fixed prefix, carrying the original
        /// message in the text and the original exception as InnerException.
        /// </summary>
        private async Task<decimal> GenerarPeticionPorApi(Peticion_MH peticion)
        {
            try
            {
                return await ClienteApiDorlenex.ConsumirApiConfigurada<decimal, Peticion_MH>(
                MetodosHttpEnum.Post,
                peticion,
                Motor,
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                "CIR_API_GENPET");
            }
            catch (Exception ex)
            {
                throw new Exception("Error API Bogotá Generar Peticion: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Pensionado and Representante never use the API and skip the entity lookup. For other
        /// types a missing entity throws ApplicationException, and a USARAPI value of S selects the
        /// API.
        /// </summary>
        private bool ValidarApi(decimal? codEntidad, EnumTipoPersonaFiltroCertIngRet tipoPersona)
        {
            if (tipoPersona == EnumTipoPersonaFiltroCertIngRet.Pensionado ||
                tipoPersona == EnumTipoPersonaFiltroCertIngRet.Representante) return false;
            var entidades = _certificadoIngRetBD.CargarEntidades();
            var entidad = entidades.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
            if (entidad == null) throw new ApplicationException($"No existe la entidad con código {codEntidad}");
            return entidad.USARAPI == "S";
        }

        private List<PeticionFMParametro> ConstruirParametrosCertificado(
            CertificadoIngRetFiltroViewModel modelo,
            EnumTipoPersonaFiltroCertIngRet tipoPersona,
            out string peticionTexto)
        {
            // Parameter 0 is the person type in every layout, and the rest depend on the type. Any
            // value outside the four handled types throws ApplicationException.
            return tipoPersona switch
            {
                EnumTipoPersonaFiltroCertIngRet.Docente => ConstruirParametrosDocente(modelo, out peticionTexto),
                EnumTipoPersonaFiltroCertIngRet.BeneficiarioSED => ConstruirParametrosBeneficiarioSED(modelo, out peticionTexto),
                EnumTipoPersonaFiltroCertIngRet.Pensionado or EnumTipoPersonaFiltroCertIngRet.Representante => ConstruirParametrosPensionadoRepresentante(modelo, out peticionTexto),
                _ => throw new ApplicationException("Seleccione un tipo de persona correctamente")
            };
        }

        private List<PeticionFMParametro> ConstruirParametrosDocente(CertificadoIngRetFiltroViewModel modelo, out string peticionTexto)
        {
            // For CodEntidad 5, CodEmpleado 42 and Vigencia V the text is
            // CertificadoIngresoRetencionFM(5,42,V), with the parameters in the same order after
            // the person type.
            peticionTexto = $"CertificadoIngresoRetencionFM({modelo.CodEntidad},{modelo.CodEmpleado},{modelo.Vigencia})";
            return new List<PeticionFMParametro>
            {
                new() { Posicion = 0, Tipo = "N", Valor = modelo.TipoPersona.ToString() },
                new() { Posicion = 1, Tipo = "N", Valor = modelo.CodEntidad?.ToString() },
                new() { Posicion = 2, Tipo = "N", Valor = modelo.CodEmpleado.ToString() },
                new() { Posicion = 3, Tipo = "C", Valor = modelo.Vigencia }
            };
        }

        private List<PeticionFMParametro> ConstruirParametrosBeneficiarioSED(CertificadoIngRetFiltroViewModel modelo, out string peticionTexto)
        {
            // Identifies the beneficiary by document number and document type instead of an
            // employee code, which gives five parameters in total.
            peticionTexto = $"CertificadoIngresoRetencionFM({modelo.CodEntidad},{modelo.NumeroDocumento},{modelo.CodTipoDocumento},{modelo.Vigencia})";
            return new List<PeticionFMParametro>
            {
                new() { Posicion = 0, Tipo = "N", Valor = modelo.TipoPersona.ToString() },
                new() { Posicion = 1, Tipo = "N", Valor = modelo.CodEntidad?.ToString() },
                new() { Posicion = 2, Tipo = "C", Valor = modelo.NumeroDocumento },
                new() { Posicion = 3, Tipo = "N", Valor = modelo.CodTipoDocumento.ToString() },
                new() { Posicion = 4, Tipo = "C", Valor = modelo.Vigencia }
            };
        }

        private List<PeticionFMParametro> ConstruirParametrosPensionadoRepresentante(CertificadoIngRetFiltroViewModel modelo, out string peticionTexto)
        {
            // No entity code is sent for pensioners or representatives; the person is identified
            // by document number and type alone, consistent with ValidarApi skipping the entity
            // lookup for these types.
            peticionTexto = $"CertificadoIngresoRetencionFM({modelo.NumeroDocumento},{modelo.CodTipoDocumento},{modelo.Vigencia})";
            return new List<PeticionFMParametro>
            {
                new() { Posicion = 0, Tipo = "N", Valor = modelo.TipoPersona.ToString() },
                new() { Posicion = 1, Tipo = "C", Valor = modelo.NumeroDocumento },
                new() { Posicion = 2, Tipo = "N", Valor = modelo.CodTipoDocumento.ToString() },
                new() { Posicion = 3, Tipo = "C", Valor = modelo.Vigencia }
            };
        }
    }
}
