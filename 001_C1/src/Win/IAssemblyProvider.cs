/*
 * Declares an interface that returns an Assembly, and an eight-member ViewMode enum.
 */
using Extensibility;
using EnvDTE;
using Microsoft.Win32;
using System.Reflection;
using System.Resources;

namespace C1.Win
{
	internal interface IAssemblyProvider
	{
		Assembly GetAssembly();
	}

	internal enum ViewMode
	{
		Default, 
		Compact,
		Wide,
		Tall, 
		Square, 
		Small,
		Medium,
		Large
	}
}
