using System;
using System.Collections.Generic;
using System.Linq;

namespace KS.Gantt
{
    /// <summary>
    /// A stretch of time with the summed share of a resource's tasks.
    /// </summary>
    internal class LoadSegment
    {
        internal readonly DateTime From;
        internal readonly DateTime To;
        internal readonly double Load;

        internal LoadSegment(DateTime from, DateTime to, double load)
        {
            From = from;
            To = to;
            Load = load;
        }
    }

    /// <summary>
    /// The dates of a set of tasks, moved as a whole: dependency passes, loads, and the genetic
    /// search for starts with less over-allocation and an earlier finish.
    /// </summary>
    internal class Schedule
    {
        private readonly IList<TaskItem> tasks;
        private readonly long[] duration;
        /// <summary>The start ticks of each task.</summary>
        internal readonly long[] Start;

        internal Schedule(IList<TaskItem> tasks)
        {
            this.tasks = tasks;
            Start = tasks.Select(t => t.StartDate.Ticks).ToArray();
            duration = tasks.Select(t => (t.EndDate - t.StartDate).Ticks).ToArray();
        }

        /// <summary>
        /// Starts every task no earlier than each predecessor's end plus its lag, predecessors
        /// first; a dependency that closes a cycle is passed over.
        /// </summary>
        internal void ForwardPass()
        {
            int[] state = new int[tasks.Count];
            for (int i = 0; i < tasks.Count; i++)
                Place(i, state);
        }

        private void Place(int i, int[] state)
        {
            if (state[i] != 0)
                return;
            state[i] = 1;
            foreach (KeyValuePair<TaskItem, double> p in tasks[i].Predecessors)
            {
                int j = tasks.IndexOf(p.Key);
                if (j < 0 || state[j] == 1)
                    continue;
                Place(j, state);
                Start[i] = Math.Max(Start[i], Start[j] + duration[j] + TimeSpan.FromDays(p.Value).Ticks);
            }
            state[i] = 2;
        }

        /// <summary>
        /// Writes the moved starts back, keeping each task's duration.
        /// </summary>
        internal void Apply()
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                if (tasks[i].StartDate.Ticks == Start[i])
                    continue;
                tasks[i].SuspendEvents();
                tasks[i].StartDate = new DateTime(Start[i]);
                tasks[i].EndDate = new DateTime(Start[i] + duration[i]);
                tasks[i].ResumeEvents();
            }
        }

        /// <summary>
        /// The days of load above 100%, summed over all resources.
        /// </summary>
        internal double OverAllocation()
        {
            return tasks.SelectMany(t => t.Assignments.Select(a => a.Key)).Distinct().Sum(r =>
                Load(Enumerable.Range(0, tasks.Count).SelectMany(i => tasks[i].Assignments.Where(a => a.Key == r)
                    .Select(a => new LoadSegment(new DateTime(Start[i]), new DateTime(Start[i] + duration[i]), a.Value))))
                .Sum(s => Math.Max(0, s.Load - 1) * (s.To - s.From).TotalDays));
        }

        internal DateTime Finish => new DateTime(Enumerable.Range(0, tasks.Count).Select(i => Start[i] + duration[i]).DefaultIfEmpty(0).Max());

        /// <summary>
        /// The summed load of overlapping stretches, one segment between each two boundaries.
        /// </summary>
        internal static List<LoadSegment> Load(IEnumerable<LoadSegment> parts)
        {
            List<LoadSegment> list = parts.ToList();
            List<DateTime> bounds = list.SelectMany(p => new[] { p.From, p.To }).Distinct().OrderBy(d => d).ToList();
            List<LoadSegment> result = new List<LoadSegment>();
            for (int i = 0; i + 1 < bounds.Count; i++)
            {
                double load = list.Where(p => p.From <= bounds[i] && p.To >= bounds[i + 1]).Sum(p => p.Load);
                if (load > 0)
                    result.Add(new LoadSegment(bounds[i], bounds[i + 1], load));
            }
            return result;
        }

        /// <summary>
        /// Searches delays of whole days for the task starts with a small genetic algorithm, down
        /// to bringing a task forward to the earliest start; dependencies hold in every candidate,
        /// and the best found stays in Start.
        /// </summary>
        internal void Solve(int seed, int generations = 150, int population = 30)
        {
            Random random = new Random(seed);
            long[] baseStart = (long[])Start.Clone();
            long earliest = baseStart.DefaultIfEmpty(0).Min();
            int maxDelay = Math.Max(1, (int)((Finish.Ticks - earliest) / TimeSpan.TicksPerDay));
            int[] lowest = baseStart.Select(s => (int)((earliest - s) / TimeSpan.TicksPerDay)).ToArray();
            List<int[]> genomes = Enumerable.Range(0, population)
                .Select(n => Enumerable.Range(0, tasks.Count).Select(i => n == 0 ? 0 : random.Next(lowest[i], maxDelay / 2 + 1)).ToArray()).ToList();
            int[] best = genomes[0];
            double bestCost = Cost(best, baseStart);
            for (int generation = 0; generation < generations; generation++)
            {
                List<KeyValuePair<int[], double>> scored = genomes.Select(g => new KeyValuePair<int[], double>(g, Cost(g, baseStart)))
                    .OrderBy(s => s.Value).ToList();
                if (scored[0].Value < bestCost)
                {
                    best = scored[0].Key;
                    bestCost = scored[0].Value;
                }
                genomes = new List<int[]> { best };
                while (genomes.Count < population)
                {
                    int[] a = scored[random.Next(population / 2)].Key;
                    int[] b = scored[random.Next(population / 2)].Key;
                    int[] child = a.Select((gene, i) => random.Next(2) == 0 ? gene : b[i]).ToArray();
                    int mutate = random.Next(Math.Max(1, child.Length));
                    if (child.Length > 0)
                        child[mutate] = Math.Max(lowest[mutate], child[mutate] + random.Next(-2, 3));
                    genomes.Add(child);
                }
            }
            Cost(best, baseStart);
        }

        /// <summary>
        /// Lays out the delays (below zero: earlier) after the base starts and scores
        /// over-allocation first, then the finish, then the days delayed or brought forward in all.
        /// </summary>
        private double Cost(int[] delays, long[] baseStart)
        {
            for (int i = 0; i < delays.Length; i++)
                Start[i] = baseStart[i] + delays[i] * TimeSpan.TicksPerDay;
            ForwardPass();
            return (OverAllocation() * 1000 + (Finish - DateTime.MinValue).TotalDays) * 1000 + delays.Sum(Math.Abs);
        }
    }
}
