/*
 * Reads, edits and adds FNA records stored in the FNA_MCL set of the PE context, and attaches an
 * employee name taken from one of two sources. CargarFiltroAsync left-joins the records to
 * PrestacionInformacion_MPE and narrows the result with optional filters. ObtenerRegistroFNA loads
 * a single record and looks up the name in Afiliado_MFM in the FM context. GuardarEdicion
 * overwrites selected fields of an existing record, and GuardarRegistro appends a new one. Both
 * contexts come from the Motor passed to the constructor.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.FM
{
    public class FNABD : BaseBD
    {
        /// <summary>
        /// Holds FNA_MCL and PrestacionInformacion_MPE and receives all saves made here.
        /// </summary>
        private readonly PEContexto _contexto;
        /// <summary>
        /// Used only to look up Afiliado_MFM names in ObtenerRegistroFNA.
        /// </summary>
        private readonly FMContexto _contextoFM;

        public FNABD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _contextoFM = motor.FMContexto;
        }

        /// <summary>
        /// Filters combine with AND, and an empty filter returns every record.
        /// </summary>
        public async Task<List<FNA_M>> CargarFiltroAsync(FNAFiltroVM filtro)
        {
            // GroupJoin plus DefaultIfEmpty acts as a left join, so records with no matching
            // benefit row are still returned. A record matching several rows appears once per
            // match. Both key objects project decimal members with the same names so the anonymous
            // types can be compared.
            var consulta = _contexto.FNA_MCL
                .GroupJoin(_contexto.PrestacionInformacion_MPE,
                    f => new { Numdocumento = (decimal)f.NUMERODOCUMENTO, CodPrestacion = (decimal)f.CODPRESTACIONECONOMICA },
                    e => new { Numdocumento = Convert.ToDecimal(e.NUMDOCUMENTO), CodPrestacion = e.CODPRESTACIONECONOMICA },
                    (f, empleadoGroup) => new { f, empleadoGroup })
                .SelectMany(x => x.empleadoGroup.DefaultIfEmpty(), (temp, e) => new FNA_M
                {
                    CodFNA = temp.f.CODFNA,
                    AnticiposFNA = temp.f.ANTICIPOSFNA,
                    Faltantes = temp.f.FALTANTES,
                    IntMedio = temp.f.INTMEDIO,
                    NombreEmpleado = e.NOMBRES + " " + e.APELLIDOS,
                    NumeroDocumento = temp.f.NUMERODOCUMENTO,
                    Periodo = temp.f.PERIODO,
                    ReportesMedio = temp.f.REPORTESMEDIO,
                    Saldo = temp.f.SALDO,
                    ValorTransferido = temp.f.VALORTRANSFERIDO,
                    VrNeto = temp.f.VRNETO
                })
                .AsQueryable();

            // Each filter is applied only when its value is present.
            if (filtro.NumeroDocumento.HasValue)
            {
                consulta = consulta.Where(x => x.NumeroDocumento == filtro.NumeroDocumento);
            }

            if (filtro.CodFNA.HasValue)
            {
                consulta = consulta.Where(x => x.CodFNA == filtro.CodFNA);
            }

            if (filtro.Periodo.HasValue)
            {
                consulta = consulta.Where(x => x.Periodo == filtro.Periodo);
            }

            return await consulta.ToListAsync();
        }
        /// <summary>
        /// Throws when no record has the code. When no affiliate matches, NombreEmpleado stays an
        /// empty string.
        /// </summary>
        public async Task<FNA_M> ObtenerRegistroFNA(decimal codFNA)
        {
            var registro = await _contexto.FNA_MCL
                .FirstOrDefaultAsync(x => x.CODFNA == codFNA);

            if (registro == null)
                throw new Exception("El registro no se encuentra.");

            var afiliado = await _contextoFM.Afiliado_MFM
                .FirstOrDefaultAsync(x => x.NUMERODOCUMENTO == registro.NUMERODOCUMENTO.ToString());

            var resultado = new FNA_M
            {
                AnticiposFNA = registro.ANTICIPOSFNA,
                CodFNA = registro.CODFNA,
                CodTipoDocumento = registro.CODTIPODOCUMENTO,
                Faltantes = registro.FALTANTES,
                IntMedio = registro.INTMEDIO,
                NombreEmpleado = "",
                NumeroDocumento = registro.NUMERODOCUMENTO,
                ObservacionesFNA = registro.OBSERVACIONESFNA,
                ObservacionesGalbedex = registro.OBSERVACIONESFOMAG,
                Periodo = registro.PERIODO,
                ReportesMedio = registro.REPORTESMEDIO,
                Saldo = registro.SALDO,
                ValorTransferido = registro.VALORTRANSFERIDO,
                VrNeto = registro.VRNETO,
                CodPrestacionEconomica = registro.CODPRESTACIONECONOMICA,
                CodEstadoFNA = registro.CODESTADOFNA
            };

            if (afiliado != null)
                resultado.NombreEmpleado = $"{afiliado.NOMBRE1} {afiliado.NOMBRE2} {afiliado.APELLIDO1} {afiliado.APELLIDO2}";

            return resultado;
        }

        /// <summary>
        /// Only these eight fields change. Document number, type, state, benefit code and
        /// observations keep their stored values. The entity is loaded through the context, so
        /// SaveChangesAsync writes the assignments.
        /// </summary>
        public async Task GuardarEdicion(FNA_M modelo)
        {
            var registro = await _contexto.FNA_MCL
                .FirstOrDefaultAsync(x => x.CODFNA == modelo.CodFNA);

            if (registro == null)
                throw new Exception("El registro no se encuentra.");

            registro.ANTICIPOSFNA = modelo.AnticiposFNA;
            registro.FALTANTES = modelo.Faltantes;
            registro.INTMEDIO = modelo.IntMedio;
            registro.PERIODO = modelo.Periodo;
            registro.REPORTESMEDIO = modelo.ReportesMedio;
            registro.SALDO = modelo.Saldo;
            registro.VALORTRANSFERIDO = modelo.ValorTransferido;
            registro.VRNETO = modelo.VrNeto;

            await _contexto.SaveChangesAsync();
        }
        /// <summary>
        /// A new row is added only if the document number already exists in FNA_MCL.
        /// </summary>
        public async Task GuardarRegistro(FNA_M modelo)
        {
            var registroEmpleado = _contexto.FNA_MCL
                .FirstOrDefault(x => x.NUMERODOCUMENTO == modelo.NumeroDocumento); 

            if (registroEmpleado == null)
                throw new Exception("El número de documento no se encuentra en la información migrada.");

            // The code is the current maximum plus one, so a maximum of 120 gives 121. The earlier
            // check means the table has at least one row before MaxAsync runs. Document type and
            // FNA state are fixed values regardless of the model.
            var registro = new FNA_MCL()
            {
                CODFNA = await _contexto.FNA_MCL.MaxAsync(x => x.CODFNA) + 1,
                CODTIPODOCUMENTO = 1,
                NUMERODOCUMENTO = modelo.NumeroDocumento,
                ANTICIPOSFNA = modelo.AnticiposFNA,
                FALTANTES = modelo.Faltantes,
                INTMEDIO = modelo.IntMedio,
                PERIODO = modelo.Periodo,
                REPORTESMEDIO = modelo.ReportesMedio,
                SALDO = modelo.Saldo,
                VALORTRANSFERIDO = modelo.ValorTransferido,
                VRNETO = modelo.VrNeto,
                CODESTADOFNA = 2,
                CODPRESTACIONECONOMICA = modelo.CodPrestacionEconomica
            };

            // The row stays pending until SaveChangesAsync on the next line stores it.
            await _contexto.AddAsync(registro);

            await _contexto.SaveChangesAsync();
        }
    }
}
