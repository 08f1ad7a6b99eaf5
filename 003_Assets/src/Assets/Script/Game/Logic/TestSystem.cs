/*
 * Runs test coroutines registered with AddTestCase and logs each outcome. Each test gets its own
 * Result object. The function, its Result and its unfinished-task index are kept in parallel lists
 * by position. Every frame the Start loop launches any tests not yet started, then polls
 * unfinished results, logging and retiring those a test has marked Ok or Error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestSystem : MonoBehaviour
{
    public delegate IEnumerator TestFunction(Result result);

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    static TestSystem _instance;
    public static TestSystem Instance
    {
        get
        {
            // Null until this component's Start has run, so callers of AddTestCase must wait for
            // it.
            return _instance;
        }
    }

    /// <summary>
    /// Index of the first registered test not yet started; tests start in order, each once.
    /// </summary>
    private int nextTaskToExecute = 0;
    List<TestFunction> functions = new List<TestFunction>();
    List<Result> results = new List<Result>();
    List<int> taskNotFinished = new List<int>();
    List<int> taskToRemove = new List<int>();

    IEnumerator  Start()
    {
        _instance = this;
        yield return null;
        while (true)
        {
            RunTestCase();
            yield return null;
        }
    }

    void Update()
    {

    }

    private void RunTestCase()
    {
        while(nextTaskToExecute < functions.Count)
        {
            StartCoroutine(functions[nextTaskToExecute](results[nextTaskToExecute]));
            ++nextTaskToExecute;
        }


        // A test stays listed while its Result is NotFinished; the test coroutine itself must set
        // Result.result for it to be reported.
        foreach (var TaskIdx in taskNotFinished)
        {
            if (results[TaskIdx].result == ResultType.NotFinished)
                continue;

            if (results[TaskIdx].result == ResultType.Ok)
            {
                Debug.Log((results[TaskIdx].testEntity != null ? results[TaskIdx].testEntity.ToString() : "Unknown tester") + " Ok.");
            }
            else
            {
                // Any non-Ok result is logged as failed, with the exception message if there is
                // one and errorMsg.
                Debug.Log((results[TaskIdx].testEntity != null ? results[TaskIdx].testEntity.ToString() : "Unknown tester") + " Failed.\n" + (results[TaskIdx].e != null ? results[TaskIdx].e.Message : string.Empty) + "\n" + results[TaskIdx].errorMsg);
            }

            taskToRemove.Add(TaskIdx);
        }

        // Removal happens in this second loop because taskNotFinished can't be changed while it is
        // being enumerated.
        foreach (var TaskIdx in taskToRemove)
        {
            taskNotFinished.Remove(TaskIdx);
        }
        taskToRemove.Clear();
    }

    public enum ResultType
    {
        NotFinished = 0,
        Ok,
        Error
    }

    public class Result
    {
        public ResultType result;
        public string errorMsg = string.Empty;
        public Exception e;
        public UnityEngine.Object testEntity;
    }

    public void AddTestCase(TestFunction testCase)
    {
        functions.Add(testCase);
        results.Add(new Result());
        // Results are never removed, so this index stays valid; the third test added gets index 2.
        taskNotFinished.Add(results.Count - 1);
    }
}
