/// <summary>
/// Shortest distances from source over the adjacency matrix graph, where graph[u, v] > 0 is an
/// edge from u to v with that weight. Vertices that cannot be reached keep int.MaxValue.
/// </summary>
public static class Dijkstra
{
    public static int[] DijkstraAlgorithm(int[,] graph, int source, int verticesCount)
    {
        int[] distance = new int[verticesCount];
        bool[] visited = new bool[verticesCount];

        for (int i = 0; i < verticesCount; i++)
        {
            distance[i] = int.MaxValue;
        }

        distance[source] = 0;

        for (int count = 0; count < verticesCount; count++)
        {
            int u = MinimumDistance(distance, visited, verticesCount);
            if (u == -1)
            {
                break;
            }

            visited[u] = true;

            for (int v = 0; v < verticesCount; v++)
            {
                if (!visited[v] && graph[u, v] > 0)
                {
                    long newDistance = (long)distance[u] + graph[u, v];
                    if (newDistance < distance[v])
                    {
                        distance[v] = (int)newDistance;
                    }
                }
            }
        }

        return distance;
    }

    private static int MinimumDistance(int[] distance, bool[] visited, int verticesCount)
    {
        int min = int.MaxValue;
        int minIndex = -1;

        for (int v = 0; v < verticesCount; v++)
        {
            if (!visited[v] && distance[v] < min)
            {
                min = distance[v];
                minIndex = v;
            }
        }

        return minIndex;
    }
}
