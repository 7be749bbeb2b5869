-- A stand-in for the EnzymeLab database on SQL Server, written for this project. The SQL Server
-- stand-in (SqlServerStandIn, this folder) loads it into SQLite at start. It holds the tables the
-- in-build code reads (002 EnzymeLabProvider), a few rows, and each procedure that code calls,
-- written as a plain SELECT over these tables (none for QueryData, which nothing calls). Column
-- types are SQL Server's; they decide the type each column is sent as. Batches are separated by GO
-- lines.
CREATE TABLE FreshWeights (Experiment_Fk nvarchar(255) NOT NULL, Sample int NOT NULL, FreshWeight float NOT NULL,
    PRIMARY KEY (Experiment_Fk, Sample));

INSERT INTO FreshWeights VALUES
    ('Enzyme profiling 2009', 1, 20.5), ('Enzyme profiling 2009', 2, 19.8), ('Enzyme profiling 2009', 3, 21.2),
    ('Diurnal 2010', 1, 18.0), ('Diurnal 2010', 2, 17.4);
GO
-- Lists the experiments (@experiment empty; those holding @sample unless it is -1), or else the
-- sample numbers of @experiment, in one column.
CREATE PROCEDURE GetExperimentOrSample @experiment nvarchar(255), @sample int AS
SELECT DISTINCT Experiment_Fk AS Value FROM FreshWeights
    WHERE @experiment = '' AND (@sample = -1 OR Sample = @sample)
UNION ALL
SELECT DISTINCT CAST(Sample AS nvarchar(20)) FROM FreshWeights
    WHERE @experiment <> '' AND Experiment_Fk = @experiment
GO
