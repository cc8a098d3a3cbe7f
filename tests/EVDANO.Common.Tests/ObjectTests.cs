/*
 * Tests the object converters and the list cache on a serializable Person. It covers a binary
 * round trip and a deep clone, JSON with a fixed date format and DataTables as arrays of rows, XML
 * with no declaration or namespaces, and sorting by a property for generic and non-generic lists.
 * It also covers types built at run time with extra properties, and a cache that loads its list
 * once and hands out copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using EVDANO.Common;
using EVDANO.Common.Cache;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The type must be [Serializable] for the binary converter and the clone. Fixed has only a getter,
/// so it is used to show that setting a read-only property fails.
/// </summary>
[Serializable]
public class Person
{
    public string Name { get; set; }
    public string Code { get; set; }
    public int? Age { get; set; }
    public DateTime Born { get; set; }
    public List<string> Tags { get; set; }
    public string Fixed { get { return "fixed"; } }
}

public class ObjectTests
{
    private static Person NewPerson()
    {
        // The non-ASCII name checks that text survives each format. The Tags list lets a test tell
        // a deep copy from a shared reference.
        return new Person { Name = "张三", Code = "10", Age = 30, Born = new DateTime(1990, 5, 6, 7, 8, 9), Tags = new List<string> { "a" } };
    }

    [Fact]
    public void BinaryAndCloneCopyDeeply()
    {
        Person person = NewPerson();

        Person back = ObjectBinaryConverter.ByteToObject<Person>(ObjectBinaryConverter.ObjectToByte(person));
        // Adding to the clone's Tags must leave the original's list as it was, which proves the
        // list itself was copied.
        Person clone = (Person)ObjectClone.SerializeClone(person);
        clone.Tags.Add("b");

        Assert.Equal("张三", back.Name);
        Assert.Equal(person.Born, ((Person)ObjectBinaryConverter.ByteToObject(ObjectBinaryConverter.ObjectToByte(person))).Born);
        Assert.Equal(new[] { "a" }, person.Tags);
        Assert.Equal(new[] { "a", "b" }, clone.Tags);

        // The converter's bytes must match a plain BinaryFormatter run byte for byte, so the two
        // formats can be read in place of each other.
        var serialized = new MemoryStream();
        new BinaryFormatter().Serialize(serialized, person);
        Assert.Equal(serialized.ToArray(), ObjectBinaryConverter.ObjectToByte(person));
    }

    [Fact]
    public void JsonWritesDatesAndTables()
    {
        string json = ObjectJsonConverter.ObjectToJson(NewPerson());
        // Dates are written as yyyy-MM-dd HH:mm:ss, with no T and no zone, and read back to the
        // same value. The non-generic JsonToObject yields a JObject.
        Assert.Contains("\"Born\":\"1990-05-06 07:08:09\"", json);
        Assert.Equal(new DateTime(1990, 5, 6, 7, 8, 9), ObjectJsonConverter.JsonToObject<Person>(json).Born);
        Assert.Equal("张三", ((JObject)ObjectJsonConverter.JsonToObject(json))["Name"].ToString());

        var table = new DataTable();
        table.Columns.Add("id", typeof(int));
        table.Columns.Add("name");
        table.Rows.Add(1, "one");
        string tableJson = ObjectJsonConverter.ObjectToJson(table);
        // A DataTable becomes an array of row objects keyed by column name, and it reads back into
        // a table.
        Assert.Equal("[{\"id\":1,\"name\":\"one\"}]", tableJson);
        Assert.Equal("one", ObjectJsonConverter.JsonToObject<DataTable>(tableJson).Rows[0]["name"]);

        // Formatting indents by four spaces. Carriage returns are stripped so that the assert
        // holds with either kind of line ending. Null input gives an empty string.
        Assert.Equal("{\n    \"a\": [\n        1\n    ]\n}", ObjectJsonConverter.FormatJsonString("{\"a\":[1]}").Replace("\r", ""));
        Assert.Equal("", ObjectJsonConverter.FormatJsonString(null));
    }

    [Fact]
    public void XmlHasNoDeclarationNorNamespaces()
    {
        string xml = ObjectXMLConverter.ObjectToXmlString(NewPerson());
        // The XML starts right at the root element, with no declaration and no xmlns attributes,
        // and the file form writes the same text.
        Assert.StartsWith("<Person>", xml);
        Assert.DoesNotContain("xmlns", xml);
        Assert.Equal("张三", ObjectXMLConverter.XmlStringToObject<Person>(xml).Name);

        string file = Path.Combine(Helpers.NewFolder(), "person.xml");
        ObjectXMLConverter.ObjectToXmlFile(NewPerson(), file);
        Assert.Equal(xml, File.ReadAllText(file));
        Assert.Throws<NullReferenceException>(() => ObjectXMLConverter.ObjectToXmlString(null));
    }

    private static List<Person> People(params string[] codes)
    {
        // Age is the code's length, or null for a null code, so "10" has Age 2 and "b" has Age 1.
        return codes.Select(c => new Person { Code = c, Age = c == null ? (int?)null : c.Length }).ToList();
    }

    [Fact]
    public void SortingByProperty()
    {
        List<Person> people = People("b", "10", null, "9", "a");
        // The expected order puts null first and "9" before "10", so numeric codes compare by
        // value rather than by character and sort before letters.
        people.Sort(new ObjectPropertyCompare<Person>("Code", ListSortDirection.Ascending));
        Assert.Equal(new[] { null, "9", "10", "a", "b" }, people.Select(p => p.Code));

        PropertyDescriptor code = TypeDescriptor.GetProperties(typeof(Person))["Code"];
        // Descending is the exact reverse of ascending, with null last.
        people.Sort(new ObjectPropertyCompare<Person>(code, ListSortDirection.Descending));
        Assert.Equal(new[] { "b", "a", "10", "9", null }, people.Select(p => p.Code));

        // The non-generic comparer sorts an ArrayList, given either a property descriptor or a
        // property name.
        ArrayList list = new ArrayList(People("b", "10", null, "9"));
        list.Sort(new ObjectPropertyCompare(code, ListSortDirection.Ascending));
        Assert.Equal(new[] { null, "9", "10", "b" }, list.Cast<Person>().Select(p => p.Code));
        // By Age descending, "10" (Age 2) comes first, "b" and "9" (Age 1) come next, and the null
        // code (Age null) comes last.
        list.Sort(new ObjectPropertyCompare("Age", ListSortDirection.Descending));
        Assert.Equal("10", ((Person)list[0]).Code);
        Assert.Null(((Person)list[3]).Code);
    }

    /// <summary>
    /// Public so that the type built at run time can derive from it, which the cast to Base below
    /// relies on.
    /// </summary>
    public class Base
    {
        public string Name { get; set; }
    }

    [Fact]
    public void DynamicTypeGetsNewProperties()
    {
        // The new type inherits Base's Name and adds Age and Note. A property never set keeps its
        // default, so Note reads as null.
        Type type = ObjectRebuilder.AppendProperty(typeof(Base), new List<KeyValuePair<string, Type>> { new KeyValuePair<string, Type>("Age", typeof(int)), new KeyValuePair<string, Type>("Note", typeof(string)) });
        object item = Activator.CreateInstance(type);

        ObjectRebuilder.SetPropertyValue(item, "Age", 7);
        ObjectRebuilder.SetPropertyValue(item, "Name", "base");
        Assert.Equal(7, ObjectRebuilder.GetPropertyValue(item, "Age"));
        Assert.Null(ObjectRebuilder.GetPropertyValue(item, "Note"));
        Assert.Equal("base", ((Base)item).Name);

        // Unknown names and a getter-only property throw exactly Exception, because Assert.Throws
        // does not accept derived types. A null target throws ArgumentNullException.
        Assert.Throws<Exception>(() => ObjectRebuilder.GetPropertyValue(item, "Missing"));
        Assert.Throws<Exception>(() => ObjectRebuilder.SetPropertyValue(item, "Missing", 1));
        Assert.Throws<Exception>(() => ObjectRebuilder.SetPropertyValue(NewPerson(), "Fixed", "x"));
        Assert.Equal("fixed", ObjectRebuilder.GetPropertyValue(NewPerson(), "Fixed"));
        Assert.Throws<ArgumentNullException>(() => ObjectRebuilder.GetPropertyValue(null, "Age"));
    }

    [Serializable]
    public class Item : ICloneable
    {
        public string Name;
        public int Clones;
        public object Clone()
        {
            return new Item { Name = Name, Clones = Clones + 1 };
        }
    }

    /// <summary>
    /// Counts loads and builds names from Prefix, so the test can see when a reload happened.
    /// HandleDataLoaded drops "skip" from each loaded list.
    /// </summary>
    private class ItemCache : SingleObjectSingletonCache<Item>
    {
        public int Loads;
        public string Prefix = "v1";

        protected override List<Item> RetriveAll()
        {
            Loads++;
            return new List<Item> { new Item { Name = Prefix + "a" }, new Item { Name = Prefix + "b" }, new Item { Name = "skip" } };
        }

        public override List<Item> HandleDataLoaded(List<Item> list)
        {
            return list.Where(i => i.Name != "skip").ToList();
        }
    }

    /// <summary>
    /// Person is not ICloneable, yet the test expects GetAll to return different objects that hold
    /// the same data.
    /// </summary>
    private class PersonCache : SingleObjectSingletonCache<Person>
    {
        protected override List<Person> RetriveAll()
        {
            return new List<Person> { NewPerson() };
        }
    }

    [Fact]
    public void CacheLoadsOnceAndHandsOutClones()
    {
        var cache = new ItemCache();

        List<Item> items = cache.GetAll();
        Assert.Equal(new[] { "v1a", "v1b" }, items.Select(i => i.Name));
        Assert.All(items, i => Assert.Equal(1, i.Clones));
        // Changing a copy must leave the cached item alone, and the second GetAll must not load
        // again, so Loads stays at 1.
        items[0].Name = "changed";
        Assert.Equal("v1a", cache.GetAll()[0].Name);
        Assert.Equal(1, cache.Loads);

        // GetAllWithoutClone returns the cached objects themselves, so DeleteItem is given the
        // cached reference.
        List<Item> shared = cache.GetAllWithoutClone();
        Assert.Same(shared[0], cache.GetAllWithoutClone()[0]);
        cache.DeleteItem(shared[0]);
        Assert.Equal(new[] { "v1b" }, cache.GetAll().Select(i => i.Name));

        // After Clear, the next GetAll loads again (v2). Refresh reloads (v3), which makes three
        // loads in all.
        cache.Clear();
        cache.Prefix = "v2";
        Assert.Equal(new[] { "v2a", "v2b" }, cache.GetAll().Select(i => i.Name));
        cache.Prefix = "v3";
        cache.Refresh();
        Assert.Equal(new[] { "v3a", "v3b" }, cache.GetAll().Select(i => i.Name));
        Assert.Equal(3, cache.Loads);

        cache.Prefix = "v4";
        // BeginRefresh reloads on another thread, so the test polls. The filter must also run on
        // that path.
        cache.BeginRefresh();
        Helpers.WaitFor(() => cache.GetAllWithoutClone().Any(i => i.Name == "v4a"));
        Assert.DoesNotContain(cache.GetAllWithoutClone(), i => i.Name == "skip");

        var people = new PersonCache();
        Assert.NotSame(people.GetAllWithoutClone()[0], people.GetAll()[0]);
        Assert.Equal("张三", people.GetAll()[0].Name);
    }
}
