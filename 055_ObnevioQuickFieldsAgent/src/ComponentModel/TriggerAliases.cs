// The agent's schedules use the core library's trigger classes (Obnevio.Project.TaskScheduler, built in Obnevio.dll).
global using Trigger = Obnevio.Project.TaskScheduler.Trigger;
global using StartableTrigger = Obnevio.Project.TaskScheduler.StartableTrigger;
global using RunOnceTrigger = Obnevio.Project.TaskScheduler.RunOnceTrigger;
global using DailyTrigger = Obnevio.Project.TaskScheduler.DailyTrigger;
global using WeeklyTrigger = Obnevio.Project.TaskScheduler.WeeklyTrigger;
global using MonthlyTrigger = Obnevio.Project.TaskScheduler.MonthlyTrigger;
global using TriggerType = Obnevio.Project.TaskScheduler.TriggerType;
global using DaysOfTheWeek = Obnevio.Project.TaskScheduler.DaysOfTheWeek;
global using MonthsOfTheYear = Obnevio.Project.TaskScheduler.MonthsOfTheYear;
global using WhichWeek = Obnevio.Project.TaskScheduler.WhichWeek;
