/*
 * Validates a person without PersNr and with one empty address, and expects exactly one error.
 * That error's Source joins name, first name and birth date with underscores, the date written as
 * two-digit day, two-digit month and four-digit year separated by dots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImportExportService.API.Model;
using ImportExportService.PersonenData;
using Xunit;

namespace TopalLohnDataExporter.Tests
{
    public class ValidatorTests
    {
        [Fact]
        public void WithoutPersNrTheErrorsAreKeyedByNameFirstNameAndBirthDateAsTheGridLooksThemUp()
        {
            var person = new Person { Name = "Muster", Vorname = "Hans", Geburtsdatum = new DateTime(1980, 5, 1), Adressen = new List<Adresse> { new Adresse() } };

            var errors = new PersonDataValidator().Validate(new ImportExportDataItem { Person = person, Stelle = new Stelle() });

            Assert.Equal("Muster_Hans_01.05.1980", errors.Single().Source);
        }
    }
}
