/*
 * Records a tree of named, nested timing scopes against one stopwatch that starts at construction.
 * PushScope opens a child of the current scope; PopScope stamps its end and returns to the parent,
 * so pushes and pops must pair. Stop stamps the root's end, and GetTimingString prints the tree
 * depth-first.
 */
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;

namespace Evteto
{
	internal class XSerializerTimings
	{
		class ScopeTiming
		{
			public ScopeTiming(string _name, long startTicks, ScopeTiming _parent)
			{
				name = _name;
				parent = _parent;
				start = startTicks;
			}
			public string name;
			public long start, end;
			public ScopeTiming parent;
			public List<ScopeTiming> children = new List<ScopeTiming>(32);
		}
		
		ScopeTiming mRoot;
		ScopeTiming mCurrent;
		Stopwatch mSW;
		
		public XSerializerTimings()
		{
			mRoot = new ScopeTiming("Root", 0, null);
			mCurrent = mRoot;
			mSW = new Stopwatch();
			mSW.Start();
		}

		public void PushScope(string name)
		{
			ScopeTiming nt = new ScopeTiming(name, mSW.ElapsedTicks, mCurrent);
			mCurrent.children.Add(nt);
			mCurrent = nt;
		}
		
		public void PopScope()
		{
			mCurrent.end = mSW.ElapsedTicks;
			mCurrent = mCurrent.parent;
		}

		public void SetScopeName(string newName)
		{
			mCurrent.name = newName;
		}
		
		public void Stop()
		{
			mRoot.end = mSW.ElapsedTicks;
		}
	
		public string GetTimingString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("TIMING BEGIN\n");
			GetTimingStringRecursive(mRoot, ref sb, "");
			sb.Append("TIMING END\n");
			return sb.ToString();
		}
	
		void GetTimingStringRecursive(ScopeTiming scope, ref StringBuilder builder, string path)
		{
			// Paths grow by a dot and the name, so a child "A" of the root prints as ".Root.A".
			path = path + "." + scope.name;
			
			long diff = scope.end - scope.start;
			// 5000 ticks at a frequency of 10,000,000 give 500 microseconds, or 0.5 ms.
			double microseconds = (double)(diff*1000000) / Stopwatch.Frequency;
			double milliseconds = microseconds / 1000.0f;
			builder.AppendFormat("TIMING: {0} {1} {2} {3} {4}\n", path, scope.name, milliseconds, scope.start, scope.end);

			foreach (ScopeTiming child in scope.children)
			{
				GetTimingStringRecursive(child, ref builder, path);
			}

		}

	}
}
