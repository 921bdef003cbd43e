/*
 * Checks that predicates over Person survive Converter.SerializeAsync and DeserializeAsync: each
 * is compiled before and after the trip, run over three people, and both versions must answer
 * alike. The samples cover captured locals, enums, DateTime, nullable ints, arithmetic, casts,
 * static and instance calls and Contains on an array, and the failure test expects
 * NotSupportedException for a conditional and a JsonException for text that is no expression.
 */
using com.galnotia.sw.core.system.linq.expressions.expression;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xunit;

namespace com.galnotia.sw.core.tests
{
    public enum Kind { A, B }

    public class Address
    {
        public string City { get; set; }
    }

    public class Person
    {
        public string Name { get; set; }
        public string Nickname { get; set; }
        public int Age { get; set; }
        public int? Rank { get; set; }
        public double Score;
        public DateTime Birth { get; set; }
        public Kind Kind { get; set; }
        public Address Address { get; set; }
    }

    public class ConverterTests
    {
        /// <summary>
        /// Chosen so that every predicate below is true for some and false for others; the third
        /// has a null City and the lowercase name "ann".
        /// </summary>
        private static readonly Person[] People =
        {
            new Person() { Name = "Ann", Age = 31, Rank = 2, Score = 7.5, Birth = new DateTime(1990, 5, 1), Kind = Kind.A, Address = new Address() { City = "Rome" } },
            new Person() { Name = "Bob", Nickname = "b", Age = 17, Score = 3, Birth = new DateTime(2008, 1, 9), Kind = Kind.B, Address = new Address() { City = "Oslo" } },
            new Person() { Name = "ann", Age = 64, Rank = 5, Score = -1, Birth = new DateTime(1961, 12, 30), Kind = Kind.B, Address = new Address() }
        };

        private static async Task AssertRoundTrip(Expression<Func<Person, bool>> Predicate)
        {
            string Json = await Converter.SerializeAsync(Predicate);
            Func<Person, bool> Original = Predicate.Compile(), Read = (await Converter.DeserializeAsync<Person>(Json)).Compile();

            bool[] Answers = People.Select(Original).ToArray();
            Assert.Equal(Answers, People.Select(Read));
            // Without these checks a predicate that is always true or always false would pass
            // however it was read back.
            Assert.Contains(true, Answers);
            Assert.Contains(false, Answers);
        }

        [Fact]
        public async Task PredicatesRoundTrip()
        {
            string City = "Rome";
            Kind Wanted = Kind.B;
            DateTime Limit = new DateTime(2000, 1, 1);
            string[] Names = { "Bob", "Eve" };

            await AssertRoundTrip(x => x.Name == "Ann" && x.Age >= 30 || x.Address.City != null && x.Address.City == City);
            await AssertRoundTrip(x => x.Kind == Wanted && x.Birth < Limit && x.Nickname == null);
            await AssertRoundTrip(x => (x.Age + 1) * 2 - x.Age / 3 % 4 > 40 && !(x.Age <= 18) && -x.Score < 0);
            // Bob's Rank is null, so the lifted comparison must give false for him after the trip
            // too.
            await AssertRoundTrip(x => (double)x.Age / 2 > 10.5 && x.Rank > 1 && x.Score != 7.5);
            await AssertRoundTrip(x => x.Name.StartsWith("A") || x.Name.ToLower() == "b" || Names.Contains(x.Name));
            await AssertRoundTrip(x => string.IsNullOrEmpty(x.Nickname) && x.Kind != Kind.A);
        }

        [Fact]
        public async Task WhatIsNoPredicateFails()
        {
            // A conditional node must be refused when serializing, not when reading back.
            await Assert.ThrowsAsync<NotSupportedException>(() => Converter.SerializeAsync<Person>(x => (x.Age > 3 ? x.Name : x.Nickname) == "a"));
            await Assert.ThrowsAnyAsync<JsonException>(() => Converter.DeserializeAsync<Person>("no json"));
            await Assert.ThrowsAnyAsync<JsonException>(() => Converter.DeserializeAsync<Person>("{\"Name\":\"x\"}"));
        }
    }
}
