/*
 * Models a company with its employees and recapitulation items for XML report data, each employee
 * holding salary code items. The copy constructors build a new tree: each child is copied, pointed
 * back at its new owner through Parent, and sorted by Code. Parent is left out of the XML, so the
 * deserialization callbacks walk the child lists afterwards and restore those back-references.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Commons;

namespace Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model
{
	/// <summary>
	/// The list properties start empty, so a Company made with the parameterless constructor has no
	/// null lists until a setter assigns one.
	/// </summary>
	[XmlRoot(nameof(Company))]
	public class Company : IDeserializationCallback
	{
		[XmlArray(nameof(Employees))]
		[XmlArrayItem(typeof(Employee), ElementName = nameof(Employee))]
		public List<Employee> Employees { get; set; } = new List<Employee>();
		
		//XML Gruppierungsliste
		[XmlArray(nameof(Recapitulation))]
		[XmlArrayItem(typeof(RecapitulationItem), ElementName = nameof(RecapitulationItem))]
		public List<RecapitulationItem> Recapitulation { get; set; } = new List<RecapitulationItem>();
		
		public Company()
		{

		}

		public Company(Company source)
		{
			this.Name = source.Name;
			this.Adress = source.Adress;
			this.Zip = source.Zip;
			this.Town = source.Town;
			
			if (source.Employees.IsNotNullOrEmpty())
			{
				// The object initializer runs after Employee's copy constructor, so Parent = this
				// replaces the parent copied from the source. Sorting uses the default string
				// comparer with null codes first, e.g. "B", null, "A" become null, "A", "B".
				this.Employees = source.Employees
									   .ConvertAll(x => new Employee(x) { Parent = this })
									   .OrderBy(x => x.Code)
									   .ToList();
			}
			
			if (source.Recapitulation.IsNotNullOrEmpty())
			{
				// When the source list is empty, this company keeps its own new empty list instead
				// of sharing the source's instance.
				this.Recapitulation = source.Recapitulation
											.ConvertAll(x => new RecapitulationItem(x) { Parent = this })
											.OrderBy(x => x.Code)
											.ToList();
			}
		}
		
		public override string ToString()
		{
			// e.g. Name "Acme", Zip "1000", Town "Bern" gives "Company[Acme, 1000-Bern]"; null
			// parts print as empty text.
			return $"Company[{this.Name}, {this.Zip}-{this.Town}]";
		}
		
		public string Name { get; set; }
		public string Adress { get; set; }
		public string Zip { get; set; }
		public string Town { get; set; }

		#region Serialization
		/// <summary>
		/// Parent is not serialized, so deserialized children arrive without a back-reference; this
		/// relinks each employee and recapitulation item to this company.
		/// </summary>
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			if (Employees.IsNotNullOrEmpty())
			{
				Employees.ForEach(c =>
				{
					c.Parent = this;
				});
			}
			
			if (Recapitulation.IsNotNullOrEmpty())
			{
				Recapitulation.ForEach(c =>
				{
					c.Parent = this;
				});
			}
		}
		#endregion
	}

	public class Employee : IDeserializationCallback
	{
		[XmlArray(nameof(SalaryCodes))]
		[XmlArrayItem(typeof(SalaryCodeItem), ElementName = "SalaryCode")]
		public List<SalaryCodeItem> SalaryCodes { get; set; } = new List<SalaryCodeItem>();
		
		public Employee()
		{

		}
		
		public Employee(Employee source)
		{
			// This copies the source's company reference; the Company copy constructor then
			// overwrites it with the new company through its initializer.
			this.Parent = source.Parent;
			this.Id = source.Id;
			this.PersNumber = source.PersNumber;
			this.Code = source.Code;
			this.FirstName = source.FirstName;
			this.LastName = source.LastName;
			this.Gender = source.Gender;
			this.Address = source.Address;
			this.HouseNr = source.HouseNr;
			this.Zip = source.Zip;
			this.Town = source.Town;
			this.DateOfBirth = source.DateOfBirth;
			this.SocialSecurityNr = source.SocialSecurityNr;
			this.PartTimePercentage = source.PartTimePercentage;
			this.DateOfJoining = source.DateOfJoining;
			this.DateOfLeaving = source.DateOfLeaving;
			this.Role = source.Role;
			this.Department = source.Department;
			this.Position = source.Position;
			
			// The salary code items are copied with Parent set to this employee and ordered by
			// Code, so the copy shares no items with the source.
			if (source.SalaryCodes.IsNotNullOrEmpty())
			{
				this.SalaryCodes = source.SalaryCodes
										.ConvertAll(x => new SalaryCodeItem(x) { Parent = this })
										.OrderBy(x => x.Code)
										.ToList();
			}
		}

		/// <summary>
		/// Back-reference to the owning company, set by the copy constructors and the
		/// deserialization callbacks.
		/// </summary>
		[XmlIgnore]
		public Company Parent { get; set; }

		public int Id { get; set; }
		public string PersNumber { get; set; }
		public string Code { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Gender { get; set; }
		public string Address { get; set; }
		public string HouseNr { get; set; }
		public string Zip { get; set; }
		public string Town { get; set; }
		public DateTime? DateOfBirth { get; set; }
		public string SocialSecurityNr { get; set; }
		public double? PartTimePercentage { get; set; }
		public DateTime? DateOfJoining { get; set; }
		public DateTime? DateOfLeaving { get; set; }
		public string Role { get; set; }
		public string Department { get; set; }
		public string Position { get; set; }

		#region Serialization
		/// <summary>
		/// Restores Parent on the salary code items only; the employee's own Parent is restored by
		/// Company's callback.
		/// </summary>
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			if (SalaryCodes.IsNotNullOrEmpty())
			{
				SalaryCodes.ForEach(c =>
				{
					c.Parent = this;
				});
			}
		}
		#endregion

		public override string ToString()
		{
			return $"Employee[{this.PersNumber} - {this.LastName}, {this.FirstName}]";
		}
	}
}
