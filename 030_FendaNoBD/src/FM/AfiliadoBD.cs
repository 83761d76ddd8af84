/*
 * Reads and writes affiliate records through an Entity Framework Core context. Lookups use two
 * sets: Afiliado_M serves filtered listings, detail and text search, while Afiliado_MFM resolves
 * documents to codes, counts, lists the newest records and takes inserts. Beneficiaries are found
 * in two steps: the document is resolved in Afiliado_MFM to its CODAFILIADO, then Afiliado_M rows
 * whose CODAFILIADOREF equals that code are loaded.
 */
namespace FendaNo.BD.FM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Contexto;
    using FendaNo.Modelo.FM;
    using Microsoft.EntityFrameworkCore;

    public class AfiliadoBD : BaseBD
    {
        private readonly FMContexto _FMContexto;
        public readonly PEContexto _PEContexto;
        public readonly PEParticularContexto _PEParticularContexto;

        /// <summary>
        /// Reuses the motor's FM context; only that context is set here, so both PE fields stay
        /// null.
        /// </summary>
        public AfiliadoBD(Motor motor) : base(motor)
        {
            _FMContexto = motor.FMContexto;
        }

        /// <summary>
        /// Builds a separate FM context on the given connection string, while the PE contexts come
        /// from the motor.
        /// </summary>
        public AfiliadoBD(Motor motor, string cadenaConexion) : base(motor)
        {
            _FMContexto = new FMContexto(motor, cadenaConexion);
            _PEContexto = motor.PEContexto;
            _PEParticularContexto = new PEParticularContexto(motor.CadenaConexionFM, motor.Settings);
        }



        /// <summary>
        /// Each supplied criterion narrows the query. Results are sorted by document number and
        /// capped at 200 rows.
        /// </summary>
        public async Task<List<AfiliadofiltroItem>> CargarFiltroAsync(AfiliadoViewModel filtro) {
            var datos = _FMContexto.Afiliado_M.AsQueryable();
            if (!string.IsNullOrEmpty(filtro.NumeroDocumento))
                 datos = datos.Where(x => x.NUMERODOCUMENTO == filtro.NumeroDocumento);

            if (filtro.CodTipoAfiliado != null)
                datos = datos.Where(x => x.CODTIPOAFILIADO ==filtro.CodTipoAfiliado);

            // The end bound is exclusive at midnight after FechaFinal, so a record at any time on
            // the final day still matches. Missing bounds are written back into the caller's
            // filter object.
            if (filtro.FechaInicial != null)
            {
                if (filtro.FechaFinal == null)
                    filtro.FechaFinal = new DateTime(DateTime.Now.Year + 1, 12, 31);

                datos = datos.Where(x => x.FECHAAFILIACION >= filtro.FechaInicial.Value && x.FECHAAFILIACION < filtro.FechaFinal.Value.AddDays(1));
            }
            else if (filtro.FechaFinal != null)
            {
                // A missing start defaults to January 1 of last year.
                filtro.FechaInicial = new DateTime(DateTime.Now.Year - 1, 1, 1);
                datos = datos.Where(x => x.FECHAAFILIACION >= filtro.FechaInicial.Value && x.FECHAAFILIACION < filtro.FechaFinal.Value.AddDays(1));
            }

            return await datos.Select(item => new AfiliadofiltroItem
            {
                CodTipoDocumento = item.CODTIPODOCUMENTO,
                NumeroDocumento = item.NUMERODOCUMENTO,
                Nombre = item.NOMBRECOMPLETO,
                Celular = item.CELULAR,
                Direccion = item.DIRECCION,
                Telefono = item.TELEFONO,
                TipoAfiliado = item.TIPOAFILIADO,
                Estado = item.ACTIVO == "1" ? "Activo" : "Inactivo"
            }).OrderBy(x => x.NumeroDocumento).Take(200).ToListAsync();
        }

        public async Task<Afiliado_M> CargarDetalleAfiliacion(string numDocumento, decimal codTipoDocumento)
        {
            var datos = _FMContexto.Afiliado_M.AsQueryable();
            datos = datos.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numDocumento);

            // Returns null when no record matches both document type and number.
            return await datos.FirstOrDefaultAsync();
        }

        public async Task<List<Afiliado_M>> CargarDetalleBeneficiarios(string numDocumento, decimal codTipoDocumento)
        {
            var datos1 = _FMContexto.Afiliado_MFM.AsQueryable();
            datos1 = datos1.Where(x => x.NUMERODOCUMENTO == numDocumento && x.CODTIPODOCUMENTO == codTipoDocumento);
            // Runs synchronously; an unknown document yields an empty list rather than null.
            var afiliadoMfm = datos1.FirstOrDefault();
            if (afiliadoMfm == null)
                return new List<Afiliado_M>();
            var codafiliado = afiliadoMfm.CODAFILIADO;

            var datos = _FMContexto.Afiliado_M.AsQueryable();
            datos = datos.Where(x => x.CODAFILIADOREF == codafiliado);
            return await datos.ToListAsync();
        }


        public async Task<Afiliado_M> SeleccionarAfiliadoAsync(decimal codAfiliado) {
            return await _FMContexto.Afiliado_M.FirstOrDefaultAsync(x => x.CODAFILIADO == codAfiliado);
        }

        public async Task<List<Afiliado_M>> SeleccionarAfiliadosAsync(string filtro) {
            // The term is uppercased before matching against DOCUMENTOYNOMBRE; a null term throws
            // here. At most 50 rows come back.
            filtro = filtro.ToUpperInvariant();

            var consulta = _FMContexto.Afiliado_M.Where(afiliado => afiliado.DOCUMENTOYNOMBRE.Contains(filtro));

            return await consulta.Take(50).ToListAsync();
        }

        public Afiliado_MFM SeleccionarAfiliado(decimal codAfiliado) {
            return _FMContexto.Afiliado_MFM.FirstOrDefault(x => x.CODAFILIADO == codAfiliado);
        }

        public async Task<Afiliado_MFM> SeleccionarAfiliadoSincAsync(decimal codAfiliado)
        {
            return await _FMContexto.Afiliado_MFM.FirstOrDefaultAsync(x => x.CODAFILIADO == codAfiliado);
        }

        public int SeleccionarAfiliadosCantidad()
        {
            return _FMContexto.Afiliado_MFM.Count();
        }

        public async Task<List<Afiliado_MFM>> SeleccionarUltimosAfiliados(int take)
        {
            // Newest by highest CODAFILIADO first; take sets how many.
            return await _FMContexto.Afiliado_MFM.OrderByDescending(x => x.CODAFILIADO).Take(take).ToListAsync();
        }



        public async Task CrearAfiliadoSinc(Afiliado_MFM modelo)
        {
            _FMContexto.Add(modelo);
            // Saving commits every pending change tracked by this context, not only the added
            // model.
            await _FMContexto.SaveChangesAsync();
        }
    }
}
