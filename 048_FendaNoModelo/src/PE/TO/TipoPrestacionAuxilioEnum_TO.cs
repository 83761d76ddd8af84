/*
 * Defines the benefit types as fixed Enumerador instances, each with an id, a name and a parent
 * id, and offers lookups and fixed id lists for different request cases. Auxilios (id 1, parent 0)
 * is the root and the five others have parent 1. List returns all six, the Filter methods search
 * it, and the Lista methods return ids as decimals for comparison with decimal code fields.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class TipoPrestacionAuxilioEnum_TO : Enumerador
    {
        public static TipoPrestacionAuxilioEnum_TO Auxilios = new TipoPrestacionAuxilioEnum_TO(1, "Auxilios", 0);
        public static TipoPrestacionAuxilioEnum_TO AuxilioFunerario = new TipoPrestacionAuxilioEnum_TO(2, "AuxilioFunerario", 1);
        public static TipoPrestacionAuxilioEnum_TO SeguroPorMuerte = new TipoPrestacionAuxilioEnum_TO(3, "SeguroPorMuerte", 1);
        public static TipoPrestacionAuxilioEnum_TO AuxilioAccidenteTrabajo = new TipoPrestacionAuxilioEnum_TO(4, "AuxilioAccidenteTrabajo", 1);
        public static TipoPrestacionAuxilioEnum_TO AuxilioEnfermedadProfesional = new TipoPrestacionAuxilioEnum_TO(6, "AuxilioEnfermedadProfesional", 1);
        public static TipoPrestacionAuxilioEnum_TO PagoMesadaHerederos = new TipoPrestacionAuxilioEnum_TO(7, "PagoMesadaHerederos", 1);

        
        public decimal IdPadre { get; set; }

        /// <summary>
        /// Passes id and name to Enumerador and keeps the parent id here, where 0 marks the root.
        /// </summary>
        public TipoPrestacionAuxilioEnum_TO(int id, string nombre, decimal idPadre) : base(id, nombre)
        {
            IdPadre = idPadre;
        }

        /// <summary>
        /// Builds a new array on each call in declaration order; since it is an array, Add or
        /// Remove through the IList throws NotSupportedException.
        /// </summary>
        public static IList<TipoPrestacionAuxilioEnum_TO> List()
        {
            return new[]
            {
                Auxilios,
                AuxilioFunerario,
                SeguroPorMuerte,                
                AuxilioAccidenteTrabajo,
                AuxilioEnfermedadProfesional,
                PagoMesadaHerederos
            };
        }

        /// <summary>
        /// Matches Nombre ignoring case, so "seguropormuerte" returns SeguroPorMuerte. Single
        /// throws InvalidOperationException when no name matches.
        /// </summary>
        public static TipoPrestacionAuxilioEnum_TO FilterByName(string value)
        {
            var result = List().Single(x => string.Equals(x.Nombre, value,
                                 StringComparison.OrdinalIgnoreCase));
            return result;
        }

        /// <summary>
        /// FilterById(6) returns AuxilioEnfermedadProfesional; an id not in List, such as 5, makes
        /// Single throw InvalidOperationException.
        /// </summary>
        public static TipoPrestacionAuxilioEnum_TO FilterById(int value)
        {
            var result = List().Single(x => x.Id == value);
            return result;
        }

        /// <summary>
        /// Returns every type except the root Auxilios, as decimals in the order 2, 3, 7, 4, 6.
        /// </summary>
        public static IList<decimal> ListaParaTerceros()
        {
            return new[] { (decimal)AuxilioFunerario.Id, (decimal)SeguroPorMuerte.Id, (decimal)PagoMesadaHerederos.Id, (decimal)AuxilioAccidenteTrabajo.Id, (decimal)AuxilioEnfermedadProfesional.Id };
        }
        /// <summary>
        /// Returns ids 4 and 6, the same set as ListaDocenteVivo.
        /// </summary>
        public static IList<decimal> ListaParaDocente()
        {
            return new[] { (decimal)AuxilioAccidenteTrabajo.Id, (decimal)AuxilioEnfermedadProfesional.Id };
        }

        /// <summary>
        /// Returns ids 3 and 7, a subset of ListaDocenteFallecido.
        /// </summary>
        public static IList<decimal> ListaParaBeneficiarios()
        {
            return new[] { (decimal)SeguroPorMuerte.Id, (decimal)PagoMesadaHerederos.Id };
        }

        /// <summary>
        /// Returns only id 7.
        /// </summary>
        public static IList<decimal> ListaParaOtros()
        {
            return new[] { (decimal)PagoMesadaHerederos.Id };
        }

        /// <summary>
        /// Returns ids 2, 3 and 7; together with ListaDocenteVivo it covers all five child types.
        /// </summary>
        public static IList<decimal> ListaDocenteFallecido()
        {
            return new[] { (decimal)AuxilioFunerario.Id, (decimal)SeguroPorMuerte.Id, (decimal)PagoMesadaHerederos.Id };
        }

        /// <summary>
        /// Returns ids 4 and 6, the types not in ListaDocenteFallecido.
        /// </summary>
        public static IList<decimal> ListaDocenteVivo()
        {
            return new[] { (decimal)AuxilioAccidenteTrabajo.Id, (decimal)AuxilioEnfermedadProfesional.Id };
        }        
    }
}
