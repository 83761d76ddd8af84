/*
 * Describes the types of prestación as static instances with a parent Id, forming two levels.
 * Auxilios has IdPadre 0 and every other type has IdPadre 1, which is the Id of Auxilios. List and
 * the two lookups work as in the other helpers and throw from Single when nothing matches. The
 * remaining methods return fixed subsets of Ids as new decimal lists, such as ListaParaDocente or
 * ListaDocenteFallecido.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Helper de Tipo de prestacion
    /// </summary>
    public class TipoPrestacionAuxilioEnum : EnumHelper
    {
        /// <summary>
        /// IdPadre has a public setter, so assigning it changes the shared static instance for
        /// every caller.
        /// </summary>
        public decimal IdPadre { get; set; }

        public TipoPrestacionAuxilioEnum(int id, string nombre, decimal idPadre)
            : base(id, nombre)
        {
            this.IdPadre = idPadre;
        }

        public static TipoPrestacionAuxilioEnum Auxilios = new TipoPrestacionAuxilioEnum(1, "Auxilios", 0);
        public static TipoPrestacionAuxilioEnum AuxilioFunerario = new TipoPrestacionAuxilioEnum(2, "AuxilioFunerario", 1);
        public static TipoPrestacionAuxilioEnum SeguroPorMuerte = new TipoPrestacionAuxilioEnum(3, "SeguroPorMuerte", 1);
        public static TipoPrestacionAuxilioEnum AuxilioAccidenteTrabajo = new TipoPrestacionAuxilioEnum(4, "AuxilioAccidenteTrabajo", 1);
        /// <summary>
        /// Ids skip 5: AuxilioEnfermedadProfesional is 6, so FilterById(5) throws.
        /// </summary>
        public static TipoPrestacionAuxilioEnum AuxilioEnfermedadProfesional = new TipoPrestacionAuxilioEnum(6, "AuxilioEnfermedadProfesional", 1);
        public static TipoPrestacionAuxilioEnum PagoMesadaHerederos = new TipoPrestacionAuxilioEnum(7, "PagoMesadaHerederos", 1);

        public static IList<TipoPrestacionAuxilioEnum> List()
        {
            return new[]
            {
              Auxilios,AuxilioFunerario, SeguroPorMuerte, AuxilioAccidenteTrabajo, AuxilioEnfermedadProfesional,PagoMesadaHerederos
            };
        }

        public static TipoPrestacionAuxilioEnum FilterByName(string value)
        {
            var roles = List().Single(x =>
                string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));

            return roles;
        }

        public static TipoPrestacionAuxilioEnum FilterById(int value)
        {
            var roles = List().Single(x => x.Id == value);

            return roles;
        }

        /// <summary>
        /// Returns 2, 3, 7, 4 and 6, every type except the parent Auxilios; these are the same Ids
        /// as ListaDocenteFallecido and ListaDocenteVivo together, in another order.
        /// </summary>
        public static IList<decimal> ListaParaTerceros()
        {
            var listaParaTerceros = new List<decimal>
            {
                  (decimal)TipoPrestacionAuxilioEnum.AuxilioFunerario.Id,
                (decimal)TipoPrestacionAuxilioEnum.SeguroPorMuerte.Id,
                (decimal)TipoPrestacionAuxilioEnum.PagoMesadaHerederos.Id,
                (decimal)TipoPrestacionAuxilioEnum.AuxilioAccidenteTrabajo.Id,
                (decimal)TipoPrestacionAuxilioEnum.AuxilioEnfermedadProfesional.Id
            };
            return listaParaTerceros;
        }

        /// <summary>
        /// Returns 4 and 6, the same Ids as ListaDocenteVivo.
        /// </summary>
        public static IList<decimal> ListaParaDocente()
        {
            var listaParaDocente = new List<decimal> { (decimal)TipoPrestacionAuxilioEnum.AuxilioAccidenteTrabajo.Id, (decimal)TipoPrestacionAuxilioEnum.AuxilioEnfermedadProfesional.Id };
            return listaParaDocente;
        }

        /// <summary>
        /// Returns 3 and 7 (SeguroPorMuerte, PagoMesadaHerederos); mixing qualified and unqualified
        /// names here has no effect, because both resolve to the same static fields.
        /// </summary>
        public static IList<decimal> ListaParaBeneficiarios()
        {
            var listaParaBeneficiarios = new List<decimal> { (decimal)SeguroPorMuerte.Id, (decimal)TipoPrestacionAuxilioEnum.PagoMesadaHerederos.Id };
            return listaParaBeneficiarios;
        }

        /// <summary>
        /// Returns only 7; each call builds a new list, so adding to it does not alter later
        /// results.
        /// </summary>
        public static IList<decimal> ListaParaOtros()
        {
            var listaParaOtros = new List<decimal> { (decimal)PagoMesadaHerederos.Id };
            return listaParaOtros;
        }

        public static IList<decimal> ListaDocenteFallecido()
        {
            var listaDocenteFallecido = new List<decimal> { (decimal)AuxilioFunerario.Id, (decimal)SeguroPorMuerte.Id, (decimal)PagoMesadaHerederos.Id };
            return listaDocenteFallecido;
        }

        public static IList<decimal> ListaDocenteVivo()
        {
            var listaDocenteVivo = new List<decimal> { (decimal)AuxilioAccidenteTrabajo.Id, (decimal)AuxilioEnfermedadProfesional.Id };
            return listaDocenteVivo;
        }

    }
}
