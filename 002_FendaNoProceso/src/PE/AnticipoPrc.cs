/*
 * Loads, saves, edits and deletes advances, each held as three parts: the economic benefit, its
 * information record and its response record. Loading fetches the benefit through
 * PrestacionEconomicaPrc and the other two parts through AnticipoBD. Saving and editing first fill
 * the text fields of the information part from the benefit and from code lists, then hand all
 * three parts to AnticipoBD.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Modelo.Particular.FM;
using FendaNo.Modelo.PE;
using Ciudad_MH = FendaNo.Modelo.PE.Ciudad_MH;
using Departamento_MH = FendaNo.Modelo.PE.Departamento_MH;

namespace FendaNo.Proceso.PE
{
    public class AnticipoPrc : BasePrc
    {
        private readonly AnticipoBD _anticipoBD;
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;

        public AnticipoPrc(Motor motor) : base(motor)
        {
            _anticipoBD = new AnticipoBD(motor);
            _prestacionEconomicaPrc = new(motor);
        }

        public async Task<List<AnticipoFiltroItem>> CargarFiltro(AnticipoFiltro filtro)
        {
            return await _anticipoBD.CargarFiltro(filtro);
        }

        /// <summary>
        /// When either AnticipoBD lookup returns null, the matching property keeps whatever value
        /// AnticipoEditar gives it on construction.
        /// </summary>
        public async Task<AnticipoEditar> CargarAnticipo(decimal codPrestacionEconomica)
        {
            AnticipoEditar anticipo = new();

            anticipo.PrestacionEconomica = await _prestacionEconomicaPrc.SeleccionarAsync(codPrestacionEconomica);

            PrestacionInformacion_MPE prestacionInformacion = await _anticipoBD.SeleccionarInformacionAsync(codPrestacionEconomica);
            RespuestaPrestacion_MPE respuestaprestacion = await _anticipoBD.SeleccionarRespuestaAsync(codPrestacionEconomica);

            if (prestacionInformacion != null) anticipo.PrestacionInformacion = prestacionInformacion;
            if (respuestaprestacion != null) anticipo.RespuestaPrestacion = respuestaprestacion;

            anticipo.Modo = "U";

            return anticipo;
        }

        public async Task GuardarAnticipo(AnticipoEditar anticipo)
        {
            await CompletarPrestacionInformacion(anticipo);
            await _anticipoBD.GuardarAnticipo(anticipo.PrestacionEconomica, anticipo.PrestacionInformacion, anticipo.RespuestaPrestacion);
        }

        /// <summary>
        /// Unlike GuardarAnticipo, this copies the benefit's code into both dependent parts before
        /// writing, so all three records point at the same benefit.
        /// </summary>
        public async Task EditarAnticipo(AnticipoEditar anticipo)
        {
            await CompletarPrestacionInformacion(anticipo);
            anticipo.PrestacionInformacion.CODPRESTACIONECONOMICA = anticipo.PrestacionEconomica.CODPRESTACIONECONOMICA;
            anticipo.RespuestaPrestacion.CODPRESTACIONECONOMICA = anticipo.PrestacionEconomica.CODPRESTACIONECONOMICA;
            await _anticipoBD.EditarAnticipo(anticipo.PrestacionEconomica, anticipo.PrestacionInformacion, anticipo.RespuestaPrestacion);
        }

        /// <summary>
        /// Requires PrestacionInformacion and PrestacionEconomica to be non-null. Each name is
        /// looked up from its code; a code with no match in its list leaves that name null.
        /// </summary>
        private async Task CompletarPrestacionInformacion(AnticipoEditar anticipo)
        {
            anticipo.PrestacionInformacion.CODEMPLEADO = anticipo.PrestacionEconomica.CODEMPLEADO;

            PEListaPrc listaPrc = new(Motor);

            IEnumerable<TipoDocumento_MPP> tipoDocumentoLista = await listaPrc.ObtenerListaAsync<TipoDocumento_MPP>();
            anticipo.PrestacionInformacion.TIPODOCUMENTO = tipoDocumentoLista.FirstOrDefault(x => x.CODTIPODOCUMENTO == anticipo.PrestacionInformacion.CODTIPODOCUMENTO)?.TIPODOCUMENTO;

            // A null regime code counts as 0 and yields an empty string; for example 2 gives
            // "Cesantias Retroactivas".
            decimal codRegimenCesantia = anticipo.PrestacionInformacion.CODREGIMENCESANTIA ?? 0;
            anticipo.PrestacionInformacion.REGIMENCESANTIA = codRegimenCesantia == 1 ? "Cesantias Anuales" : codRegimenCesantia == 2 ? "Cesantias Retroactivas" : "";

            IEnumerable<Ciudad_MH> ciudadLista = await listaPrc.ObtenerListaAsync<Ciudad_MH>();
            // A null city code is compared as 0. The matched city also supplies the department
            // code, so when no city matches, the department is looked up with 0.
            Ciudad_MH ciudad = ciudadLista.FirstOrDefault(x => x.CODCIUDAD == (anticipo.PrestacionInformacion.CODCIUDAD ?? 0));
            anticipo.PrestacionInformacion.CIUDAD = ciudad?.CIUDAD;

            IEnumerable<Departamento_MH> departamentoLista = await listaPrc.ObtenerListaAsync<Departamento_MH>();
            anticipo.PrestacionInformacion.DEPARTAMENTO = departamentoLista.FirstOrDefault(x => x.CODDEPARTAMENTO == (ciudad?.CODDEPARTAMENTO ?? 0))?.DEPARTAMENTO;
        }

        public async Task EliminarAnticipo(decimal codPrestacionEconomica)
        {
            await _anticipoBD.EliminarAnticipo(codPrestacionEconomica);
        }
    }
}
