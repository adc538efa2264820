// ServerToolkit.Araclar is written unqualified in files that import only MirolorFramework.BLBase.
global using ServerToolkit = MirolorFramework.BLBase.ServerToolkit;
