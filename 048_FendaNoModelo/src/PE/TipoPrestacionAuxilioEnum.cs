namespace FendaNo.Modelo.PE
{
    using FendaNo.Comun.Enums;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Benefit types of the aid process. IdPadre links a type to its parent by Id: Auxilios (1) is
    /// the root with IdPadre 0, and every other type has IdPadre 1.
    /// </summary>
    public class TipoPrestacionAuxilioEnum : Enumerador
    {
        public decimal IdPadre { get; set; }

        public TipoPrestacionAuxilioEnum(int id, string nombre, decimal idPadre)
           : base(id, nombre)
        {
            IdPadre = idPadre;
        }

        /// <summary>
        /// Crear una colección con los valores del enum "TipoPrestacionAuxilioEnum".
        /// </summary>
        /// <returns>Colección con todos los valores del enum.</returns>
        public static IList<TipoPrestacionAuxilioEnum> List() => new[] { Auxilios, AuxilioFunerario, SeguroPorMuerte, AuxilioAccidenteTrabajo, AuxilioEnfermedadNoProfesional, AuxilioEnfermedadProfesional, PagoMesadaHerederos };
        
        /// <summary>
        /// Busca un tipo de Prestacion con base en el parámetro recibido, <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Nombre del Tipo a buscar.</param>
        /// <returns>Datos del Tipo Obtenido.</returns>
        public static TipoPrestacionAuxilioEnum FilterByName(string value)
        {
            // The match ignores case. A null or unknown name matches nothing, so Single throws
            // InvalidOperationException instead of returning null.
            var s = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return s;
        }

        /// <summary>
        /// Busca un tipo de Prestacion con base en el parámetro recibido, <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Id del Tipo a buscar.</param>
        /// <returns>Datos del Tipo Obtenidos.</returns>
        public static TipoPrestacionAuxilioEnum FilterById(int value)
        {
            // Only ids 1 to 7 exist, so any other value makes Single throw.
            var s = List().Single(x => x.Id == value);
            return s;
        }

        /// <summary>
        /// Retornar la colección de Id de Tipo Auxilios para Terceros
        /// </summary>
        /// <returns>Datos Obtenidos</returns>
        public static IList<decimal> ListaParaTerceros() => new decimal[] { AuxilioFunerario.Id, SeguroPorMuerte.Id, PagoMesadaHerederos.Id };

        /// <summary>
        /// Retornar la colección de Id de Tipo Auxilios para Docentes
        /// </summary>
        /// <returns>Datos Obtenidos</returns>
        public static IList<decimal> ListaParaDocente() => new decimal[] { AuxilioAccidenteTrabajo.Id, AuxilioEnfermedadProfesional.Id };

        /// <summary>
        /// Retornar la colección de Id de Tipo Auxilios para Beneficiario
        /// </summary>
        /// <returns>Datos Obtenidos</returns>
        public static IList<decimal> ListaParaBeneficiarios() => new decimal[] { SeguroPorMuerte.Id, PagoMesadaHerederos.Id };

        /// <summary>
        /// Retornar la colección de Id de Tipo Auxilios para Otros - Pago Mesada Herederos
        /// </summary>
        /// <returns>Datos Obtenidos</returns>
        public static IList<decimal> ListaParaOtros() => new decimal[] { PagoMesadaHerederos.Id };

        /// <summary>
        /// Retornar la colección de Id de Tipo Auxilios por docente fallecido (solicitados por terceros)
        /// </summary>
        public static IList<decimal> ListaDocenteFallecido() => new decimal[] { AuxilioFunerario.Id, SeguroPorMuerte.Id, PagoMesadaHerederos.Id };

        /// <summary>
        /// Retornar la colección de Id de Tipo Auxilios del docente vivo
        /// </summary>
        public static IList<decimal> ListaDocenteVivo() => new decimal[] { AuxilioAccidenteTrabajo.Id, AuxilioEnfermedadNoProfesional.Id, AuxilioEnfermedadProfesional.Id };

        //Se exponen los posibles Tipo de Prestaciones.

        public static TipoPrestacionAuxilioEnum Auxilios = new TipoPrestacionAuxilioEnum(1, "Auxilios", 0);
        /// <summary>
        /// Every child type uses IdPadre 1, the Id of Auxilios. The root itself is also returned by
        /// List() and by both filters. The helper lists return these Ids converted to decimal, so
        /// changing an Id here changes those lists too.
        /// </summary>
        public static TipoPrestacionAuxilioEnum AuxilioFunerario = new TipoPrestacionAuxilioEnum(2, "AuxilioFunerario", 1);
        public static TipoPrestacionAuxilioEnum SeguroPorMuerte = new TipoPrestacionAuxilioEnum(3, "SeguroPorMuerte", 1);
        public static TipoPrestacionAuxilioEnum AuxilioAccidenteTrabajo = new TipoPrestacionAuxilioEnum(4, "AuxilioAccidenteTrabajo", 1);
        public static TipoPrestacionAuxilioEnum AuxilioEnfermedadNoProfesional = new TipoPrestacionAuxilioEnum(5, "AuxilioEnfermedadNoProfesional", 1);
        public static TipoPrestacionAuxilioEnum AuxilioEnfermedadProfesional = new TipoPrestacionAuxilioEnum(6, "AuxilioEnfermedadProfesional", 1);
        /// <summary>
        /// PagoMesadaHerederos appears in ListaParaTerceros, ListaParaBeneficiarios and
        /// ListaParaOtros, and SeguroPorMuerte appears in the first two, so the lists overlap and
        /// one type can match more than one of them.
        /// </summary>
        public static TipoPrestacionAuxilioEnum PagoMesadaHerederos = new TipoPrestacionAuxilioEnum(7, "PagoMesadaHerederos", 1);
    }
}
