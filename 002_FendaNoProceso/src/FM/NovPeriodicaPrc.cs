/*
 * Business operations for an affiliate's periodic novelties, layered over NovPeriodicaBD, which is
 * created once per instance from the shared Motor and used for every data call. Creation runs in a
 * fixed order: parse the value, pick an unused factor, check for a duplicate factor, then insert.
 * Editing parses the value, repeats the duplicate check while ignoring the edited record, and
 * rejects state "H" before saving. Links between a novelty and pension vinculaciones are listed,
 * added and removed here, and adding or removing is also blocked for state "H".
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Modelo.FM;

namespace FendaNo.Proceso.FM
{
    public class NovPeriodicaPrc : BasePrc
    {
        readonly NovPeriodicaBD _novPeriodicaBD;

        public NovPeriodicaPrc(Motor motor) : base(motor)
        {
            _novPeriodicaBD = new NovPeriodicaBD(motor);
        }

        public async Task<NovPeriodica_MFM> SeleccionarAsync(decimal codNovPeriodica)
        {
            return await _novPeriodicaBD.SeleccionarAsync(codNovPeriodica);
        }

        public async Task<List<NovPeriodica_MFM>> SeleccionarNovedadLista(decimal detOrigen, decimal codOrigen)
        {
            return await _novPeriodicaBD.SeleccionarNovedadLista(detOrigen, codOrigen);
        }

        public async Task<List<NovedadFiltroItem>> CargarFiltro(NovedadFiltro filtro)
        {
            return await _novPeriodicaBD.CargarFiltro(filtro);
        }

        /// <summary>
        /// Finds the affiliate behind a prestación económica through EmbargoBD and returns null
        /// when there is none. It writes that affiliate into the caller's filtro before running the
        /// plain filter, so the caller's object is changed.
        /// </summary>
        public async Task<List<NovedadFiltroItem>?> CargarFiltro(NovedadFiltro filtro, decimal codPrestacionEconomica)
        {
            EmbargoBD _embargoBD = new(Motor);
            var codAfiliado = await _embargoBD.BuscarAfiliado(codPrestacionEconomica);

            if (codAfiliado == null) return null;

            filtro.CodAfiliado = codAfiliado;
            return await _novPeriodicaBD.CargarFiltro(filtro);
        }

        public async Task<decimal> CrearNovedad(NovPeriodica_MFM novedad, string valor)
        {
            novedad.VALOR = ObtenerYValidarValor(valor);
            // Must run before ValidarNovedad, so the duplicate check sees the factor that will
            // actually be stored.
            novedad.CODFACTOR = await ObtenerCodFactor(novedad.CODAFILIADO, novedad.CODFACTOR);

            await ValidarNovedad(novedad);

            return await _novPeriodicaBD.CrearNovedad(novedad);
        }

        /// <summary>
        /// The FACEMB_HIJOS alias map is read with children as keys and parents as values. Example:
        /// the affiliate already has "A" and "A1", and the map holds {"A1":"A", "A2":"A"}, so "A2"
        /// is returned. The lowest unused child key is taken.
        /// </summary>
        private async Task<string> ObtenerCodFactor(decimal codAfiliado, string codFactor)
        {
            var novedadLista = await _novPeriodicaBD.SeleccionarNovedadLista(codAfiliado);

            // If the member does not use this factor yet, it is returned unchanged. Otherwise a
            // child factor of it is looked for below.
            if (!novedadLista.Any(x => x.CODFACTOR == codFactor)) return codFactor;

            var dic = Motor.LeerAliasNumeroDet("FACEMB_HIJOS");

            string? codFactoHijo = dic.Where(x => x.Value == codFactor && !novedadLista.Any(y => y.CODFACTOR == x.Key))
                .OrderBy(x => x.Key)
                .ToList()?
                .FirstOrDefault()
                .Key;

            // When no child is left, FirstOrDefault yields a default pair whose Key is null, which
            // ends up here.
            if (string.IsNullOrWhiteSpace(codFactoHijo))
                throw new ApplicationException($"No se encontró un factor hijo de {codFactor} que se pueda asignar a la novedad");

            return codFactoHijo;
        }

        /// <summary>
        /// codNovedadActual defaults to 0, so on creation any existing record with the same factor
        /// conflicts. On edit, the record's own code is passed so it does not match itself.
        /// </summary>
        private async Task ValidarNovedad(NovPeriodica_MFM novedad, decimal codNovedadActual = 0)
        {
            var novedadLista = await _novPeriodicaBD.SeleccionarNovedadLista(novedad.CODAFILIADO);

            if (novedadLista.Exists(x => x.CODFACTOR == novedad.CODFACTOR && x.CODNOVPERIODICA != codNovedadActual))
                throw new ApplicationException($"El docente ya tiene una novedad con el mismo factor");
        }

        public async Task<NovedadEditar> CargarNovedad(decimal codNovPeriodica)
        {
            NovedadEditar novedadEditar = new();

            novedadEditar.NovPeriodica = await _novPeriodicaBD.SeleccionarAsync(codNovPeriodica);
            novedadEditar.Modo = "U";
            // Dots become commas so the edit form gets the same form of text that
            // ObtenerYValidarValor reads back.
            novedadEditar.Valor = novedadEditar.NovPeriodica.VALOR.ToString().Replace(".", ",");

            return novedadEditar;
        }
        public async Task EditarNovedad(NovPeriodica_MFM novedad, string valor)
        {
            novedad.VALOR = ObtenerYValidarValor(valor);

            await ValidarNovedad(novedad, novedad.CODNOVPERIODICA);
            ValidarEditarNovedad(novedad);

            await _novPeriodicaBD.EditarNovedad(novedad);
        }

        private static void ValidarEditarNovedad(NovPeriodica_MFM novPeriodica)
        {
            if (novPeriodica.ESTADO == "H")
                throw new ApplicationException("No se puede editar una novedad historica");
        }

        /// <summary>
        /// Deletes only records whose CODCONEXION equals the configured FMCodConexion.
        /// EliminarNovedad below has no such check.
        /// </summary>
        public async Task EliminarNovedadAsync(decimal codNovPeriodica)
        {
            var novedad = await SeleccionarAsync(codNovPeriodica);

            if (novedad.CODCONEXION != Motor.Settings.FMCodConexion)
                throw new ApplicationException("No se puede eliminar una novedad que no se creo en este sistema");

            await _novPeriodicaBD.EliminarNovedadAsync(codNovPeriodica);
        }

        public async Task EliminarNovedad(decimal codNovPeriodica)
        {
            await _novPeriodicaBD.EliminarNovedadAsync(codNovPeriodica);
        }

        private decimal ObtenerYValidarValor(string valor)
        {
            try
            {
                // Parsing the raw text first means unparseable input reaches the generic catch and
                // its "valid number" message.
                Convert.ToDecimal(valor);
                var valor1 = Convert.ToDecimal(valor.Replace(".", ","));
                var valor2 = Convert.ToDecimal(valor.Replace(",", "."));

                // Both readings are parsed with the current culture, and the smaller one is kept.
                // Example in a culture with comma decimals and dot grouping: "1.5" gives 1.5 from
                // "1,5" and 15 from "1.5", so 1.5 is kept. With dot decimals the two results swap,
                // and 1.5 is still kept.
                decimal valor3 = valor1 < valor2 ? valor1 : valor2;

                // Zero is refused even when it parses.
                if (valor3 == 0)
                    throw new ApplicationException("El valor debe ser diferente a cero (0)");

                return valor3;


            }
            catch (ApplicationException ex) { throw ex; }
            catch
            {
                throw new ApplicationException("El valor debe ser un número válido");
            }
        }

        /// <summary>
        /// Returns an object holding only CodNovedad when the affiliate is not found. Otherwise it
        /// lists every pension vinculación found by the affiliate's document type and number.
        /// </summary>
        public VinculacionPension_M CargarVinculacionPension(decimal codNovedad, decimal codAfiliado)
        {
            VinculacionPension_M vinculacion = new()
            {
                CodNovedad = codNovedad,
            };

            var afi = _novPeriodicaBD.SeleccionarAfiliado(codAfiliado);

            if (afi == null)
                return vinculacion;

            var novedadVinculacionLista = _novPeriodicaBD.SeleccionarNovedadVinculacionPensionLista(codNovedad);
            var novedadVinculacionEstadoLista = _novPeriodicaBD.SeleccionarNovedadVinculacionEstadoLista();
            BD.Pensionado.ConsultaPensionadoBD consultaPensionadoBD = new(Motor);
            var pensionadoInfoLista = consultaPensionadoBD.CargarPensionadoInfoLista(afi.CODTIPODOCUMENTO, afi.NUMERODOCUMENTO);

            List<VinculacionPensionItem_M> vincPenLista = [];

            foreach (var item in pensionadoInfoLista)
            {
                VinculacionPensionItem_M vinculacionPen = new()
                {
                    PensionadoInfo = item,
                    Asociada = novedadVinculacionLista.Exists(x => x.NUMVINCULACIONPENSION == item.NumVinculacion),
                };
                // A vinculación with no link gets state code 0. When that code matches no entry in
                // the state catalogue, the state name falls back to an empty string.
                vinculacionPen.CodNovedadVinculacionEstado = novedadVinculacionLista.FirstOrDefault(x => x.NUMVINCULACIONPENSION == item.NumVinculacion)?.CODNOVEDADVINCULACIONESTADO ?? 0;
                vinculacionPen.NovedadVinculacionEstado = novedadVinculacionEstadoLista.FirstOrDefault(x => x.CODNOVEDADVINCULACIONESTADO == vinculacionPen.CodNovedadVinculacionEstado)?.NOVEDADVINCULACIONESTADO ?? "";
                vincPenLista.Add(vinculacionPen);
            }

            vinculacion.VinculacionPensionLista = vincPenLista;

            return vinculacion;

        }

        public List<NovedadVinculacionPension_MFM> SeleccionarNovedadVinculacionPensionLista(decimal codNovedad)
        {
            return _novPeriodicaBD.SeleccionarNovedadVinculacionPensionLista(codNovedad);
        }

        public void AgregarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
        {
            // Uses the synchronous Seleccionar, so the caller is blocked during the read. The
            // ESTADO check then runs before any change is written.
            var novPeriodica = _novPeriodicaBD.Seleccionar(codNovedad);
            ValidarEditarNovedadVinculacionPension(novPeriodica);

            _novPeriodicaBD.AgregarNovedadVinculacionPension(codNovedad, numVinculacion);
        }

        public void EliminarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
        {
            var novPeriodica = _novPeriodicaBD.Seleccionar(codNovedad);
            ValidarEditarNovedadVinculacionPension(novPeriodica);

            _novPeriodicaBD.EliminarNovedadVinculacionPension(codNovedad, numVinculacion);
        }

        private void ValidarEditarNovedadVinculacionPension(NovPeriodica_MFM novPeriodica)
        {
            if (novPeriodica.ESTADO == "H")
                throw new ApplicationException("No se puede editar una novedad historica");
        }
    }
}
